namespace MellatroHelper
{
    /// <summary>
    /// A hidden string of the program, like those of MellatroEncoder: the accessor returns its own
    /// name.
    /// </summary>
    public static class DesignHelper
    {
        public static string GetFingerLocation() { return nameof(GetFingerLocation); }
    }
}
