namespace Pelvafen.GdiReport {

    /// <summary>
    /// Cell size modes.
    /// </summary>
    public enum ReportCellSizeMode {
        Absolute,
        /// <summary>
        /// Percentage sizes are relative, unlike Absolute fixed sizes.
        /// </summary>
        Percentage
    }

    /// <summary>
    /// Image size modes.
    /// </summary>
    public enum ReportCellImageSizeMode {
        Actual,
        BestFit
    }

}
