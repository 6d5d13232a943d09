/*
 * Turns a list of product ids into a JSON object of the form {"productIds": [...]}, converting
 * each entry with Convert.ToString; null input gives an empty string.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using System.Linq;

namespace Assets.Scripts.Factory
{
	public class IapItemIdFactory
	{
		public static string CreateIapProductAsset (object items)
		{
			if (items == null)
				return string.Empty;

			List<string> productIds = (items as List<Object>).Select (item => Convert.ToString (item)).ToList ();

			Dictionary<string, object> toBeSerializeDictionary = new Dictionary<string, object> { { "productIds", productIds } };
            
			return Json.Serialize (toBeSerializeDictionary);

		}
	}
}
