// Stand-in for the fingerprint SDK's template validator (valid_finger.dll, not to be had here).
// A stored template is valid when it is not empty; it is handed on as the registered template.
namespace valid_finger
{
    public static class Validation
    {
        public static bool getValidFinger(string location, string template, ref string locationName, ref int locationId)
        {
            if (string.IsNullOrEmpty(template))
            {
                return false;
            }
            locationName = template;
            locationId = 0;
            return true;
        }
    }
}
