// Stands in for LS01.sdk.SDK, the entry point of the light-curtain SDK: no light curtain is attached to this program.
namespace LS01.sdk
{
    public class SDK
    {
        public static SDK Instance { get; } = new SDK();

        /// <summary>
        /// No light curtain attached: always null.
        /// </summary>
        public LightCurtain GetLightCurtain()
        {
            return null;
        }
    }
}
