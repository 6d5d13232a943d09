using System;
using System.Reflection;

namespace WinRT_Extensions
{
    // Windows Store 版本的 Type 沒有 IsValueType 屬性，統一用這個擴充函式
    public static class TypeExtensions
    {
        /// <summary>
        /// Goes through GetTypeInfo so the same call works with either Type API.
        /// </summary>
        public static bool IsValueType(this Type type)
        {
            return type.GetTypeInfo().IsValueType;
        }
    }
}
