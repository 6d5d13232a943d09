/*
 * Keys read from the "upointqueryprice" response, which holds the product price.
 */
using System;

namespace SpeedRunning.Schema.Json
{
  public class UPointQueryPriceResponseSchema : DefaultResponseJsonSchema
  {
    public const String FunctionToken = "upointqueryprice";
    public const String ProductPriceToken = "productprice";
  }
}
