/*
 * Lists the curve shapes a regression can fit: linear, logarithmic, power.
 */
namespace BraveNo.Utilities.Regression
{
	public enum RegressionType { Linear, Logarithmic, Power }
}
