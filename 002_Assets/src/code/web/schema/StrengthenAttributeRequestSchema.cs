/*
 * Keys for the "strengthenattributes" request, which names the attribute kind.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class StrengthenAttributeRequestSchema : DefaultRequestJsonSchema
  {
    public const String FunctionToken = "strengthenattributes";
    public const String KindToken = "kind";
  }
}
