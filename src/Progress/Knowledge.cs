/*
 * Names the progress flags as an enum whose values come only from declaration order, so None is 0
 * and each later member counts up by one.
 */
namespace Progress
{
    public enum Knowledge
    {
        /// <summary>
        /// Because it is 0, None is the value that any unassigned Knowledge field holds by default.
        /// </summary>
        None,
        GreenDoorPinCode,
        BigDoorPinCode,
        MetTheOverseer,
        LarryTalksAboutOverseer,
        MetTheDoctor,
        MetTheEngineer,
        EngineerReceivedAllParts,
        EngineerFixesAICore,
        EngineerKnowsCompound,
        BrokenDriveCorePart,
        PanicAttackKnowledge,
        ScientistInformation,
        MetTheScientist,
        ScientistTalksAboutFamily,
        ScientistCanRepair,
        NeverUnlockThis,
        OverseerTalkedAboutTheDoctor,
        AfterCuringScientist,
        AIFirstEntry,
        AISecondEntry,
        AwakenTheScientist1,
        AwakenTheScientist2,
        AwakenTheScientist3,
        AwakenTheScientist4,
        DetraumatizeTheDoctor1,
        DetraumatizeTheDoctor2,
        DetraumatizeTheDoctor3,
        SaveTheDoctor1,
        SaveTheDoctor2,
        SaveTheDoctor3,
        VoidCoreBroken,
        CaelumKali1,
        CaelumKali2,
        CaelumKali3,
        ScientistFirstEntry,
        ScientistSecondEntry,
        ScientistThirdEntry,
        AccessLevel1,
        AccessLevel2,
        AccessLevel3,
        AccessDoctorPrivateRoom,
        FixCommunication1,
        FixCommunication2,
        FixCommunication3,
        FixCommunication4,
        ReplacementPart1,
        ReplacementPart2,
        ReplacementPart3,
        SystemResetPoints,
        HowToPreventMeltDown,
        EngineerNeedsRobots,
        FailingEnergyLevels,
        OverseerLockerKey,
        /// <summary>
        /// CaelumKali1a sits after CaelumKali3's group and has the value 54, not a value next to
        /// CaelumKali1 (32); inserting a member above any entry shifts its stored number.
        /// </summary>
        CaelumKali1a,
        CaelumKali4,
        CaelumKali5,
        CaelumKali6,
        CaelumKali7,
        OpenedYourMind,
        /// <summary>
        /// ALWAYS_TRUE is declared last, so it has the highest value, 60, among all 61 members.
        /// </summary>
        ALWAYS_TRUE
    }
}
