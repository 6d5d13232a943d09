/*
 * Keys for the "login" request: a login token, device and version details, and separate id and
 * token fields for several account kinds. These add to the inherited function, param, guid and
 * access keys.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class LoginRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "login";
    public const String FbToken = "token";
    /// <summary>
    /// 註冊資訊
    /// </summary>
    public const String DeviceTypeToken = "dtype";
    public const String DeviceModelToken = "dmodel";
    public const String DeviceOsVerToken = "dosver";
    public const String LanguageToken = "language";
    public const String AppVerToken = "aver";
    public const String FileVersionToken = "fver";

    /// <summary>
    /// Each of these four keys carries its own field, under the prefixed short strings shown.
    /// </summary>
    public const String LJUID = "ljuid";
    public const String LJChannelID = "ljuidcid";
    public const String LJProductCode = "ljpc";
    public const String LJToken = "ljtoken";

    public const String WPUID = "wpuid";

    public const String MiracleUID = "mguid";

    public const String MiracleToken = "mgtoken";

    /// <summary>
    /// The same "id" string as in InviteFriendResponseSchema.
    /// </summary>
    public const String FbValidateResponseIdToken = "id";
  }
}
