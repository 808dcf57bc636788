/*
 * Tells whether an attribute's number is applied as a multiplier or as a percentage.
 */
namespace Belrorel.ZombieDribble.Common.Constants {
    public enum AttributeValue {
        Multiplier,
        Percentage
    }
}
