namespace torsaFen
{
    /// <summary>The vehicle's VTOL state as EXTENDED_SYS_STATE reports it.</summary>
    public enum VtolState : uint
    {
        VTOL_UNDEFINED = 0,
        VTOL_TRANSITION_TO_FW = 1,
        VTOL_TRANSITION_TO_MC = 2,
        /// <summary>Flying as a multicopter.</summary>
        VTOL_QCLIMB = 3,
        VTOL_FIXED_WING = 4
    }
}
