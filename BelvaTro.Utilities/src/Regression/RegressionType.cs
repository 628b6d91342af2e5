/*
 * Lists the three regression curve forms: linear, logarithmic and power.
 */
namespace BelvaTro.Utilities.Regression
{
    #region regression methods
    public enum RegressionType
    {
        Linear,
        Logarithmic,
        Power
    }
    #endregion
}
