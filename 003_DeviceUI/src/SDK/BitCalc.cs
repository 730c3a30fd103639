using MacroUI;

namespace DeviceUI.SDK
{
    public static class BitCalc
    {
        /// <summary>Text of a macro's fixed name or ID field, as MacroUI.MacroHelp reads it.</summary>
        public static string GetStrID(byte[] data)
        {
            return MacroHelp.GetStrID(data);
        }
    }
}
