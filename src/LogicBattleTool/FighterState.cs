namespace LogicBattleTool
{
    /// <summary>
    /// The keys of a fighter's State flags: control states 1 to 10 and immunities 101 to 112, the
    /// same numbers as BuffStateType.
    /// </summary>
    public enum FighterState
    {
        FAINT = 1,
        STOP = 2,
        SILENT = 3,
        CANNOTSELECT = 4,
        TAUNT = 5,
        UNDEAD = 6,
        CANNOTMOVE = 7,
        CHARM = 8,
        SHEEP = 9,
        PETRIFACTION = 10,
        IMMUNITY_FAINT = 101,
        IMMUNITY_STOP = 102,
        IMMUNITY_SILENT = 103,
        IMMUNITY_CANNOTSELECT = 104,
        IMMUNITY_MOVED = 105,
        IMMUNITY_PHYSICAL = 106,
        IMMUNITY_MAGIC = 107,
        IMMUNITY_CANNOTMOVE = 108,
        IMMUNITY_HALO = 109,
        IMMUNITY_CHARM = 110,
        IMMUNITY_SHEEP = 111,
        IMMUNITY_PETRIFACTION = 112
    }
}
