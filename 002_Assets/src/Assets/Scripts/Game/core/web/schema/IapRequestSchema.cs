/*
 * Keys for the "iap" request, which carries platform, auto-renew, receipt and signature fields,
 * plus the values allowed under PlatformToken. The same four platform strings are repeated in
 * IapResponseSchema.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class IapRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "iap";
    public const String PlatformToken = "platform";
    public const String AutoRenewToken = "autorenew";
    public const String ReceiptToken = "recepit";
    public const String SignatureToken = "sign";

    public const String ApplePlatform = "apple";
    public const String GooglePlatform = "google";
    public const String WindowsPlatform = "windows";
    public const String OtherPlatform = "others";
  }
}
