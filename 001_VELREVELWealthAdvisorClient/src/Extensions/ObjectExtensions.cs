/*
 * Deep-copies an object by serializing it to JSON and deserializing a new T.
 */
using Newtonsoft.Json;

namespace VELREVEL.WealthAdvisor.Client.Extensions
{
	public static class ObjectExtensions
	{
        public static T? Clone<T>(this T source)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }
    }
}
