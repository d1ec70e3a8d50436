namespace ToolSet.ColorPicker.TorroLor.Common.Enums
{
    /// <summary>
    /// Defines which processor architectures are supported.
    /// </summary>
    public enum TargetCPU
    {
        /// <summary>
        /// Supports all processor architectures.
        /// </summary>
        AnyCPU = 0,

        /// <summary>
        /// Only 32-bit systems are supported.
        /// </summary>
        x86,

        /// <summary>
        /// Only 64-bit systems are supported.
        /// </summary>
        x64
    }
}
