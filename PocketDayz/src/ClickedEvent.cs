/*
 * Declares enums for click direction, plus or minus, and day or week.
 */
namespace PocketDayz
{
    public enum ClickedEvent { NONE, UP, DOWN }

    public enum Operation { PLUS, MINUS }
    public enum Unit { DAY, WEEK }
}
