namespace Progress
{
    /// <summary>
    /// Values come from position, with None as 0 and the default. Inserting or reordering members
    /// renumbers every later state.
    /// </summary>
    public enum ObjectState
    {
        None,
        BigDoorUnlocked,
        PunchedTheUI,
        DoctorHasStretcher,
        DoctorSurvives,
        DoctorIsDead,
        FixedStorageBox,
        EngineerIsSave, // only in case for override.
        EngineerIsDead, // only in case for override.
        ExplosionDoor,
        DoctorChecksOnScientist, // Reaction because the doctor is curing the scientist
        CommunicationFixed,
        PanicAttackObject, // When the doctor goes into panic.
        PanicAttackTreated,
        EngineerReceivedParts, // only in case for override.
        FixedDriveCore, // only in case for override.
        FixedCommunication, // only in case for override.
        OverseerIsDead,
        JoeIsDead,
        LarryIsDead,
        ScientistIsDead, //just in case for an override
        SystemAccessRestored,
        ScientistWorks,
        ScientistFinished, // Survives / Death
        ScientistTreated,
        /// <summary>
        /// The five room resets have consecutive values and are followed directly by
        /// SystemResetCompleted.
        /// </summary>
        ResetSecurity,
        ResetLivingQuarters,
        ResetCommonRoom,
        ResetSystemsRoom,
        ResetLaboratory,
        SystemResetCompleted,
        GameWon
        
    }
}
