/*
 * Holds one CNC command's settings (its command, code, dimension from start or end, length and
 * tolerance) and raises PropertyChanged after each setter stores its value, so bound views can
 * refresh.
 */
using BelvaTro.MepUtils.StorageClasses;
using System.ComponentModel;

namespace BelvaTro.ElementExtentions.StorageClasses.CNC.DataClasses;

public class CncCommandInfo : INotifyPropertyChanged
{
	#region Fields
	private CncCommand command;
	private double commandLength;
	private double dimensionFromStartEnd;
	private double commandTolerance;
	/// <summary>
	/// Starts as an empty string, so a default-constructed instance never exposes a null code.
	/// </summary>
	private string commandCode = "";
	#endregion


	public CncCommandInfo() { }
	/// <summary>
	/// Writes fields directly, so no PropertyChanged fires during construction; note the argument
	/// order differs from the field order.
	/// </summary>
	public CncCommandInfo(CncCommand command, string commandCode, double dimensionFromStartEnd, double commandLength, double commandTolerance)
	{
		this.command = command;
		this.commandCode = commandCode;
		this.dimensionFromStartEnd = dimensionFromStartEnd;
		this.commandLength = commandLength;
		this.commandTolerance = commandTolerance;
	}

	#region Class properties

	public CncCommand Command
	{
		get => command;
		// Every setter notifies even when the new value equals the old one.
		set { command = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Command))); }
	}
	public string CommandCode
	{
		get => commandCode;
		set { commandCode = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CommandCode))); }
	}
	public double DimensionFromStartEnd
	{
		get => dimensionFromStartEnd;
		set { dimensionFromStartEnd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DimensionFromStartEnd))); }
	}
	public double CommandTolerance
	{
		get => commandTolerance;
		set { commandTolerance = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CommandTolerance))); }
	}
	public double CommandLength
	{
		get => commandLength;
		set { commandLength = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CommandLength))); }
	}
	#endregion

	/// <summary>
	/// With no subscribers this is null, which the setters' ?.Invoke tolerates.
	/// </summary>
	public event PropertyChangedEventHandler? PropertyChanged;
}
