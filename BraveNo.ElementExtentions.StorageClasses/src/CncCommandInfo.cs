/*
 * Holds one CNC command with its code, offset from the start or end, length and tolerance, and
 * notifies bound listeners through PropertyChanged whenever a property setter runs.
 */
using System.ComponentModel;
using BraveNo.MepUtils.StorageClasses;

namespace BraveNo.ElementExtentions.StorageClasses.CNC.DataClasses
{
    public class CncCommandInfo : INotifyPropertyChanged
    {
        private CncCommand command;
        /// <summary>
        /// Starts empty rather than null, so CommandCode returns "" until it is assigned.
        /// </summary>
        private string commandCode = "";
        private double dimensionFromStartEnd;
        private double commandTolerance;
        private double commandLength;

        public CncCommandInfo() { }
        /// <summary>
        /// Arguments go straight into the fields, so no PropertyChanged fires during construction;
        /// note that the length comes before the tolerance here.
        /// </summary>
        public CncCommandInfo( CncCommand command, string commandCode, double dimensionFromStartEnd, double commandLength, double commandTolerance
            )
        {
            this.command = command;
            this.commandCode = commandCode;
            this.dimensionFromStartEnd = dimensionFromStartEnd;
            this.commandLength = commandLength;
            this.commandTolerance = commandTolerance;
        }

        public CncCommand Command
        {
            get { return command; }
            // Each setter stores the value and then raises the event, even when the new value
            // equals the old one.
            set { command = value; OnPropertyChanged(nameof(Command)); }
        }
        public string CommandCode
        {
            get { return commandCode; }
            set { commandCode = value; OnPropertyChanged(nameof(CommandCode)); }
        }
        public double DimensionFromStartEnd
        {
            get { return dimensionFromStartEnd; }
            set { dimensionFromStartEnd = value; OnPropertyChanged(nameof(DimensionFromStartEnd)); }
        }
        public double CommandTolerance
        {
            get { return commandTolerance; }
            set { commandTolerance = value; OnPropertyChanged(nameof(CommandTolerance)); }
        }
        public double CommandLength
        {
            get => commandLength; 
            set { commandLength = value; OnPropertyChanged(nameof(CommandLength)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising the event when nobody has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
