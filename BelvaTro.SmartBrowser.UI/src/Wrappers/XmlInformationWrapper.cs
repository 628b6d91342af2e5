using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using BraveNo.Global;
using BraveNo.Revit.WPFStyles.WraperBase;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Mui;

namespace BelvaTro.SmartBrowser.UI.Wrappers
{
    /// <summary>
    /// A Wrapper that corresponds to the model <c>XmlInformation</c> model
    /// </summary>
    public class XmlInformationWrapper : ModelWrapper<XmlInformation>
    {
        /// <summary>
        /// Current form state; <c>FormState.Create</c>, <c>FormState.Save</c>,
        /// or <c>FormState.DetailsOnly</c>
        /// </summary>
        FormState _mode;
        //---------------------------------------------------------------------
        /// <summary>
        /// Builds a wrapper for the <c>XmlInformation</c> model
        /// </summary>
        /// <param name="model">A reference to the model to be kept here</param>
        /// <param name="mode">Current form state; <c>FormState.Create</c>,
        /// <c>FormState.Save</c>, or <c>FormState.DetailsOnly</c></param>
        public XmlInformationWrapper(XmlInformation model, FormState mode) : base(model)
        {
            _mode = mode;
            // Validation runs once at construction so that missing required fields are flagged
            // before the user edits anything; it needs _mode already set, because the rules depend
            // on it.
            Validate();
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// Holds a reference to the unique ID for the Xml file.
        /// It is used as a primary key in the different database tables.
        /// </summary>
        public Guid ID { get => Model.ID; }
        //---------------------------------------------------------------------
        /// <summary>
        /// The original value of the <c>ID</c>
        /// </summary>
        public Guid IDOriginalValue { get => GetOriginalValue<Guid>(nameof(ID)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Is the value of <c>ID</c> changed
        /// </summary>
        public bool IDIsChanged { get => GetIsChanged(nameof(ID)); }

        /// <summary>
        /// This is an identifier, written in the form YYYY.i, where YYYY is the
        /// year and i is an integer.  It can also be the name of a software
        /// product from Autodesk, by which a family file assembled or edited
        /// </summary>
        public string Version
        {
            // Reads go through the base wrapper rather than the model directly, so the
            // original-value and is-changed members for this property can compare against what was
            // loaded.
            get => GetValue<string>(nameof(Version));
            // Writing through SetValue lets the base wrapper record the change under this property
            // name, which VersionOriginalValue and VersionIsChanged then report.
            set => SetValue(value, nameof(Version));
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// The original value of the <c>Version</c>
        /// </summary>
        public string VersionOriginalValue { get => GetOriginalValue<string>(nameof(Version)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Is the value of <c>Version</c> changed
        /// </summary>
        public bool VersionIsChanged { get => GetIsChanged(nameof(Version)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// The company name, whose CAD standard will be used for the disassembled files
        /// </summary>
        public string CompanyName
        {
            get => GetValue<string>(nameof(CompanyName));
            set => SetValue(value, nameof(CompanyName));
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// The original value of the <c>CompanyName</c>
        /// </summary>
        public string CompanyNameOriginalValue { get => GetOriginalValue<string>(nameof(CompanyName)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Is the value of <c>CompanyName</c> changed
        /// </summary>
        public bool CompanyNameIsChanged { get => GetIsChanged(nameof(CompanyName)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Holds a string based on the pattern <c> company_name : unique_identification </c>,
        /// that serves to identify the person causing the creation: new family
        /// file assembling, or editing an existing family file
        /// </summary>
        public string PersonCreated
        {
            get => GetValue<string>(nameof(PersonCreated));
            set => SetValue(value, nameof(PersonCreated));
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// The original value of the <c>PersonCreated</c>
        /// </summary>
        public string PersonCreatedOriginalValue { get => GetOriginalValue<string>(nameof(PersonCreated)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Is the value of <c>PersonCreated</c> changed
        /// </summary>
        public bool PersonCreatedIsChanged { get => GetIsChanged(nameof(PersonCreated)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Holds a string based on the pattern <c> company_name : unique_identification </c>,
        /// that serves to identify the person editing an existing family file
        /// </summary>
        public string PersonModified
        {
            get => GetValue<string>(nameof(PersonModified));
            set => SetValue(value, nameof(PersonModified));
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// The original value of the <c>PersonModified</c>
        /// </summary>
        public string PersonModifiedOriginalValue { get => GetOriginalValue<string>(nameof(PersonModified)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Is the value of <c>PersonModified</c> changed
        /// </summary>
        public bool PersonModifiedIsChanged { get => GetIsChanged(nameof(PersonModified)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Holds the created date in ISO format yyyy-mm-dd hh:mm:ss TZD
        /// </summary>
        public string DateCreated
        {
            get => GetValue<string>(nameof(DateCreated));
            set => SetValue(value, nameof(DateCreated));
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// The original value of the <c>DateCreated</c>
        /// </summary>
        public string DateCreatedOriginalValue { get => GetOriginalValue<string>(nameof(DateCreated)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Is the value of <c>DateCreated</c> changed
        /// </summary>
        public bool DateCreatedIsChanged { get => GetIsChanged(nameof(DateCreated)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Holds the date of family file edit in ISO format yyyy-mm-dd hh:mm:ss TZD
        /// </summary>
        public string DateModified
        {
            get => GetValue<string>(nameof(DateModified));
            set => SetValue(value, nameof(DateModified));
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// The original value of the <c>DateModified</c>
        /// </summary>
        public string DateModifiedOriginalValue { get => GetOriginalValue<string>(nameof(DateModified)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Is the value of <c>DateModified</c> changed
        /// </summary>
        public bool DateModifiedIsChanged { get => GetIsChanged(nameof(DateModified)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// A text detailing the description Upon edition changes
        /// </summary>
        public string ModificationDescription
        {
            get => GetValue<string>(nameof(ModificationDescription));
            set => SetValue(value, nameof(ModificationDescription));
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// The original value of the <c>ModificationDescription</c>
        /// </summary>
        public string ModificationDescriptionOriginalValue { get => GetOriginalValue<string>(nameof(ModificationDescription)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Is the value of <c>ModificationDescription</c> changed
        /// </summary>
        public bool ModificationDescriptionIsChanged { get => GetIsChanged(nameof(ModificationDescription)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// A short description of the family 
        /// </summary>
        public string ShortDescription
        {
            get => GetValue<string>(nameof(ShortDescription));
            set => SetValue(value, nameof(ShortDescription));
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// The original value of the <c>ShortDescription</c>
        /// </summary>
        public string ShortDescriptionOriginalValue { get => GetOriginalValue<string>(nameof(ShortDescription)); }
        //---------------------------------------------------------------------
        /// <summary>
        /// Is the value of <c>ShortDescription</c> changed
        /// </summary>
        public bool ShortDescriptionIsChanged { get => GetIsChanged(nameof(ShortDescription)); }

        //---------------------------------------------------------------------
        /// <summary>
        /// Validates the details here
        /// </summary>
        /// <param name="validationContext">Information used by validation</param>
        /// <returns>A list of validation results</returns>
        public override IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // In DetailsOnly mode nothing is required, so the sequence is empty and the form
            // always passes.
            if (_mode != FormState.DetailsOnly)
            {
                // One shared message is reused for every missing field; each result is tied to its
                // own property name, so the error shows against the matching input.
                string dataIsRequiredError = SmartBrowserMui.GetString("message001");
                // Null, empty and whitespace-only text all count as missing for every required
                // field checked here.
                if (string.IsNullOrWhiteSpace(CompanyName))
                    yield return new ValidationResult(dataIsRequiredError, new[] { nameof(CompanyName) });
                if (string.IsNullOrWhiteSpace(PersonCreated))
                    yield return new ValidationResult(dataIsRequiredError, new[] { nameof(PersonCreated) });
                // PersonModified is required only when saving; in Create mode it may stay empty.
                if (_mode == FormState.Save && string.IsNullOrWhiteSpace(PersonModified))
                    yield return new ValidationResult(dataIsRequiredError, new[] { nameof(PersonModified) });
                if (string.IsNullOrWhiteSpace(ShortDescription))
                    yield return new ValidationResult(dataIsRequiredError, new[] { nameof(ShortDescription) });
                // ModificationDescription is required in both Create and Save modes, not only when
                // saving.
                if (string.IsNullOrWhiteSpace(ModificationDescription))
                    yield return new ValidationResult(dataIsRequiredError, new[] { nameof(ModificationDescription) });
            }
        }
    }
}
