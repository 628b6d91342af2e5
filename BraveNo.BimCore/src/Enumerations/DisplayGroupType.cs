/*
 * Names the two ways a display group can be shown: as a grouping or as a column.
 */
namespace BraveNo.BimCore.Enumerations {
    public enum DisplayGroupType {
        Grouping,
        Column,
    }
}
