namespace _telvaBex
{
    /// <summary>
    /// Which settings FileNameOptionForm shows besides the name and the project.
    /// </summary>
    public enum STL_OPTION_MOD
    {
        NO_OPTIONS,
        QUALITY_ONLY,
        FULL_OPTIONS
    }

    /// <summary>
    /// The STL export name and mesh settings that FileNameOptionForm reads and changes. The
    /// tolerance and its bounds are in millimetres, the plane angle and its bounds in degrees.
    /// </summary>
    public class ExportOptions
    {
        public string fileName = "";
        public double tolerance;
        public double min_tolerance;
        public double max_tolerance;
        public double surfacePlaneAngle;
        public double min_surfacePlaneAngle;
        public double max_surfacePlaneAngle;
        // 0 for millimetre and 1 for inch; in QUALITY_ONLY the index into High/Medium/Low.
        public int exportUnits;
        // When not empty, this entry is added to the units list and selected.
        public string exportUnitsText = "";
        public bool exportUnitsEnabled = true;
    }
}
