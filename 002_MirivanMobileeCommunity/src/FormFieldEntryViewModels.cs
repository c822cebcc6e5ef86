/*
 * Builds one view model per form field and turns each back into a value for submission.
 * CreateFromField picks the subclass from the field type. The base constructor translates the
 * label and help text and sets FieldId, and each subclass supplies Validate, IsEditable and
 * EntryValue. Value() combines the last two into a field id and value pair, and IsValid raises
 * change notifications so a bound view can show errors after Validate runs. Text fields check
 * required and regex rules; drop-downs, labels and separators always validate.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using ReactiveUI;
using System.Collections.Generic;
using i18nNet;
using System.Windows.Input;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public abstract class FormFieldEntryViewModel : DisposableViewModel
    {
        public string Label { get; protected set; }
        public string HelpText { get; protected set; }
        public bool Required { get; protected set; }

        private bool _isValid;
        /// <summary>
        /// Starts true in the constructor, so a new field shows no error until Validate is called.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            protected set
            {
                this.RaiseAndSetIfChanged (ref _isValid, value);
            }
        }

        protected string FieldId { get; set; }

        protected FormFieldEntryViewModel (Field field)
        {
            Label = (field.Title != null) ? field.Title.Translate () : "";
            HelpText = (field.HelpText != null) ? field.HelpText.Translate () : "";
            Required = field.Required;
            FieldId = field.Id;
            // The marker is added after translation, so it never becomes part of the translation
            // key; a required label that translates to "Name" ends as "Name *".
            if (Required == true) {
                Label += " *";
            }
            IsValid = true;
        }

        /// <summary>
        /// Date and DateTime share FormFieldDateViewModel; any other type returns null, so callers
        /// must skip null results.
        /// </summary>
        public static FormFieldEntryViewModel CreateFromField (Field field)
        {
            FormFieldEntryViewModel formFieldEntryVM = null;
            switch (field.Type) {
                case FieldType.DropDownList:
                    formFieldEntryVM = new FormFieldDropDownListEntryViewModel (field);
                    break;
                case FieldType.Label:
                    formFieldEntryVM = new FormFieldLabelEntryViewModel (field);
                    break;
                case FieldType.Separator:
                    formFieldEntryVM = new FormFieldSeparatorEntryViewModel (field);
                    break;
                case FieldType.TextArea:
                    formFieldEntryVM = new FormFieldTextAreaEntryViewModel (field);
                    break;
                case FieldType.Text:
                    formFieldEntryVM = new FormFieldTextEntryViewModel (field);
                    break;
                case FieldType.Date:
                case FieldType.DateTime:
                    formFieldEntryVM = new FormFieldDateViewModel (field);
                    break;
                default:
                    formFieldEntryVM = null;
                    break;
            }

            return formFieldEntryVM;
        }

        /// <summary>
        /// Null entry values become empty strings, and non-editable fields return the default pair
        /// with a null key and value. Example: a text field with Id "email" and no entry gives
        /// ("email", ""), while a label gives (null, null).
        /// </summary>
        public KeyValuePair<string, string> Value ()
        {
            var entryValue = EntryValue ();
            if (entryValue == null) {
                entryValue = string.Empty;
            }
            
            return IsEditable () ?
                new KeyValuePair<string, string> (FieldId, entryValue) :
                default(KeyValuePair<string, string>);
        }

        public abstract void Validate ();

        public abstract bool IsEditable ();

        protected abstract string EntryValue ();
    }

    public class FormFieldTextEntryViewModel : FormFieldEntryViewModel
    {
        public string Placeholder { get; protected set; }
        public KeyboardType KeyboardType { get; protected set; }
        public string ValidationErrorMessage { get; set; }
        public string Entry { get; set; }
        /// <summary>
        /// Stays null when the field has no usable rule, and the rule check in Validate then passes
        /// for any entry.
        /// </summary>
        protected readonly Regex _validationRule;

        public FormFieldTextEntryViewModel (Field field) : base (field)
        {
            Placeholder = field.Placeholder != null ? field.Placeholder.Translate () : "";
            KeyboardType = field.KeyboardType;
            ValidationErrorMessage =
                (field.ValidationErrorMessage != null) ? field.ValidationErrorMessage.Translate () : "";
            if (!string.IsNullOrWhiteSpace (field.ValidationRule)) {
                try {
                    // Built without options, so matching is case-sensitive and unanchored unless
                    // the pattern itself anchors.
                    _validationRule = new Regex (field.ValidationRule);
                } catch (Exception e) {
                    CVLog.Warning ("Regex {0} is not valid for field {1}. Exception: {2}.",
                        field.ValidationRule, field.Title, e);
                }
            }
        }

        public override void Validate ()
        {
            // Whitespace-only text fails a required field: Required with Entry "  " gives
            // requiredSatisfied false.
            bool requiredSatisfied = !Required || !string.IsNullOrWhiteSpace (Entry);
            // When a rule is set, a null Entry fails the rule check even if the field is not
            // required, while an empty string is tested against the rule.
            bool validationRuleSatisfied = _validationRule == null || Entry != null && _validationRule.IsMatch (Entry);
            IsValid = requiredSatisfied && validationRuleSatisfied;
        }

        public override bool IsEditable ()
        {
            return true;
        }

        protected override string EntryValue ()
        {
            return Entry;
        }
    }

    public class FormFieldDropDownListEntryViewModel : FormFieldEntryViewModel
    {
        string[] _options;

        public String[] Options
        {
            get
            {
                return _options;
            }
            private set
            {
                _options = value;
            }
        }

        string _selectedOption;
        public ICommand SelectOptionAtIndex { get; private set; }

        public string SelectedOption
        {
            get
            {
                return _selectedOption;
            }
            set
            {
                this.RaiseAndSetIfChanged (ref _selectedOption, value);
            }
        }

        bool _isOpen;

        public bool IsOpen
        {
            get
            {
                return _isOpen;
            }
            set
            {
                this.RaiseAndSetIfChanged (ref _isOpen, value);
            }
        }

        public FormFieldDropDownListEntryViewModel (Field field) : base (field)
        {
            var rawOptions = field.Options;
            // A null options list becomes a single empty option, so there is still one item to
            // select; an empty list stays empty, and SelectedOption then falls back to "" below.
            Options = (rawOptions != null) ? rawOptions.Select (o => o.Translate ()).ToArray () : new[] { "" };
            if (Options.Length > 0) {
                // Writes the backing field directly, so no change notification fires during
                // construction.
                _selectedOption = Options [0];
            } else {
                _selectedOption = "";
            }
            // Ignores parameters that are not an int or that fall outside the options. It sets
            // the SelectedOption property, so a change notification is raised for SelectedOption.
            SelectOptionAtIndex = ReactiveCommand.CreateAsyncObservable (o => {
                if (o is int) {
                    var selectedIndex = ((int)o);
                    if (0 <= selectedIndex && selectedIndex < Options.Length) {
                        SelectedOption = Options [selectedIndex];
                    }
                }
                return Observable.Return (System.Reactive.Unit.Default);
            });
        }

        /// <summary>
        /// Any selection, including the empty fallback, counts as valid; Required is not checked
        /// for drop-downs.
        /// </summary>
        public override void Validate ()
        {
            IsValid = true;
        }

        public override bool IsEditable ()
        {
            return true;
        }

        protected override string EntryValue ()
        {
            return SelectedOption;
        }
    }

    /// <summary>
    /// Inherits text entry, validation and submission unchanged; IsSelected is only a notifiable
    /// flag for the view.
    /// </summary>
    public class FormFieldTextAreaEntryViewModel : FormFieldTextEntryViewModel
    {
        bool _isSelected = false;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                this.RaiseAndSetIfChanged (ref _isSelected, value);
            }
        }

        public FormFieldTextAreaEntryViewModel (Field field) : base (field)
        {
        }
    }

    /// <summary>
    /// Display-only field: it always validates and, being non-editable, yields the default pair
    /// from Value.
    /// </summary>
    public class FormFieldLabelEntryViewModel : FormFieldEntryViewModel
    {
        public FormFieldLabelEntryViewModel (Field field) : base (field)
        {
        }

        public override void Validate ()
        {
            IsValid = true;
        }

        public override bool IsEditable ()
        {
            return false;
        }

        protected override string EntryValue ()
        {
            return null;
        }
    }

    public class FormFieldSeparatorEntryViewModel : FormFieldEntryViewModel
    {
        public FormFieldSeparatorEntryViewModel (Field field) : base (field)
        {
            // Read image
            if (!string.IsNullOrWhiteSpace (field.ImageUrl)) {
                // new Uri throws on a relative or malformed string and nothing here catches it, so
                // such a URL makes construction fail; Image stays null when no URL is given.
                Image = CVImage.FromWeb (new Uri (field.ImageUrl));
            }
        }

        public CVImage Image { get; private set; }

        public override void Validate ()
        {
            IsValid = true;
        }

        public override bool IsEditable ()
        {
            return false;
        }

        protected override string EntryValue ()
        {
            return null;
        }
    }
}
