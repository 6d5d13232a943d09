/*
 * Keys read from the "iap" response, including the jewel count, the error id, the store id and the
 * order id, plus the platform strings shared with the request. JewelToken here is lowercase
 * "jewel", unlike the "Jewel" key of several other responses.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class IapResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "iap";
    public const String JewelToken = "jewel";
    public const String PlatformToken = "platform";
    public const String ErrorTypeToken = "errorid";
    public const String StoreIdToken = "id";
    public const String LJOrderIDToken = "orderID";

    public const String ApplePlatform = "apple";
    public const String GooglePlatform = "google";
    public const String WindowsPlatform = "windows";
    public const String OtherPlatform = "others";
  }
}
