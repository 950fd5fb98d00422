/// <summary>
/// The six time slots of an attendance day, numbered as the clock data stores them.
/// </summary>
public enum AttendSlot
{
    INN = 1,
    Break,
    Resume,
    OUT,
    OT,
    OUT2
}
