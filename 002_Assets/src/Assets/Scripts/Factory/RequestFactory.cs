/*
 * Builds a request dictionary with a "function" entry and, only when paramObject is not null, a
 * "param" entry holding it.
 */
using System.Collections.Generic;

public class RequestFactory
{
	public static Dictionary<string, object> CreateRequestDictionary (string function, Dictionary<string, object> paramObject)
	{
		Dictionary<string, object> requestDictionary = new Dictionary<string, object> {
			{ "function", function }
		};

		if (paramObject != null)
			requestDictionary.Add ("param", paramObject);

		return requestDictionary;
	}
}
