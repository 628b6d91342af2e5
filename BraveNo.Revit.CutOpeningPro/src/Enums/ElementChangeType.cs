namespace BraveNo.Revit.CutOpeningPro.Enums
{
    /// <summary>
    /// What changed for an element or opening since the last run, and so what the updater must do
    /// with it. INVALID comes first so that a default value (0) never means a real action.
    /// </summary>
    public enum ElementChangeType
    {
        /// <summary>
        /// Default value for an unset field. It is kept apart from None, which means the change was
        /// checked and nothing needs doing.
        /// </summary>
        INVALID,
        /// <summary>
        /// Do Nothing
        /// </summary>
        None,
        /// <summary>
        /// Delete old opening
        /// </summary>
        Delete,
        /// <summary>
        /// Insert new opening
        /// </summary>
        Add,
        /// <summary>
        /// Delete old opening, insert new opening, resize new opening
        /// </summary>
        ChangePosition,
        /// <summary>
        /// Delete old opening, insert new opening, resize new opening
        /// </summary>
        ChangeDimension,
        /// <summary>
        /// Resize old opening
        /// </summary>
        ChangeDepth,
        /// <summary>
        /// Old opening not found, insert new
        /// </summary>
        NotFound,
        /// <summary>
        /// resize opening to new shape or orientation (angle)
        /// </summary>
        ChangeForm,
        /// <summary>
        /// delete old opening, insert new opening
        /// </summary>
        ChangeHost,
        /// <summary>
        /// ReCalculate insertion point and dimensions
        /// </summary>
        ChangeCutOffset,

        /// <summary>
        /// Resize opening to new insulation size
        /// </summary>
        ChangeInsulationThickness,

        /// <summary>
        /// Make element unjoined from linked model and do nothing
        /// </summary>
        Unjoin,

        /// <summary>
        /// Change Element Type
        /// </summary>
        ChangedType,
        
        /// <summary>
        /// Change Element position
        /// </summary>
        ChangePositionType,
        /// <summary>
        /// Change Element dimension
        /// </summary>
        ChangePositionSize,
        /// <summary>
        /// Element is deleted
        /// </summary>
        Deleted,

        /// <summary>
        /// New Element is not connected to any other element
        /// </summary>
        NotConnected,

        /// <summary>
        /// Element Type can not be changed for element
        /// </summary>
        InvalidChangeType,

        /// <summary>
        /// Host element not found
        /// </summary>
        NotFoundStructuralHost,

        /// <summary>
        /// Opening not found in reading XML file
        /// </summary>
        NotFoundInReadFile,

        /// <summary>
        /// New pair type linked container window has been deleted, so host model needs to be linked, again to parse cutting elements data
        /// </summary>
        DeletedLinkedWindow,

        /// <summary>
        /// Linked file instance has been removed from current document
        /// It is required to bind or insert linked file
        /// </summary>
        DeletedLinkedFileInstance,

        /// <summary>
        /// One of two connected elements has been removed or type has been changed
        /// </summary>
        ChangedConnectedElements,

        /// <summary>
        /// Cutting element element position has been changed
        /// </summary>
        CuttingElementChangedPosition,

        /// <summary>
        /// Cutting element dimensions has been changed
        /// </summary>
        CuttingElementChangedDimensions,

        /// <summary>
        /// Opening type has been changed for element. For example,
        /// shaft rectangular opening changed to round opening.
        /// </summary>
        ChangedOpeningType,

        /// <summary>
        /// Hole element system type of failure has been changed.
        /// </summary>
        ChangedSystemType,

        /// <summary>
        /// Hole element system name of failure has been changed.
        /// </summary>
        ChangedSystemName,

        /// <summary>
        /// Hole element system classification of failure has been changed.
        /// </summary>
        ChangedSystemClassification,

        /// <summary>
        /// Hole element elevation reference changed.
        /// </summary>
        ChangeElevation,

        /// <summary>
        /// Cutting element is removed. Need to delete the opening.
        /// </summary>
        CuttingElementNotFound,
    }
}
