// Stand-in for the DevComponents DotNetBar validators (SuperValidator, RegularExpressionValidator, RequiredFieldValidator).
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Validator
{
    public abstract class ValidatorBase : Component
    {
        public string ErrorMessage { get; set; } = "";
        public bool Enabled { get; set; } = true;
        /// <summary>Validators of one control sharing a non-empty group pass when any one of them passes.</summary>
        public string OptionalValidationGroup { get; set; } = "";

        public abstract bool Validate(Control control);
    }

    /// <summary>The whole text must match ValidationExpression.</summary>
    public class RegularExpressionValidator : ValidatorBase
    {
        public string ValidationExpression { get; set; } = "";
        public bool EmptyValueIsValid { get; set; }

        public override bool Validate(Control control)
        {
            string text = control.Text;
            if (text.Length == 0)
            {
                return EmptyValueIsValid;
            }
            return Regex.IsMatch(text, "^(?:" + ValidationExpression + ")$");
        }
    }

    public class RequiredFieldValidator : ValidatorBase
    {
        public override bool Validate(Control control)
        {
            return !string.IsNullOrWhiteSpace(control.Text);
        }
    }

    public class SuperValidator : Component
    {
        private readonly Dictionary<Control, List<ValidatorBase>> validators = new Dictionary<Control, List<ValidatorBase>>();
        private ErrorProvider errorProvider;
        private ErrorProvider ownProvider;

        public SuperValidator()
        {
        }

        public SuperValidator(IContainer container) : this()
        {
            container.Add(this);
        }

        /// <summary>Shows the error icon and message; one is made on first use when none was given.</summary>
        public ErrorProvider ErrorProvider
        {
            get { return errorProvider ?? (errorProvider = ownProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink }); }
            set { errorProvider = value; }
        }

        public void SetValidator(Control control, ValidatorBase validator)
        {
            List<ValidatorBase> list;
            if (!validators.TryGetValue(control, out list))
            {
                validators[control] = list = new List<ValidatorBase>();
            }
            if (!list.Contains(validator))
            {
                list.Add(validator);
            }
        }

        /// <summary>Runs the enabled validators of control; shows the first failing one's message and returns false, or clears it and returns true.</summary>
        public bool Validate(Control control)
        {
            List<ValidatorBase> list;
            validators.TryGetValue(control, out list);
            ValidatorBase failed = null;
            foreach (IGrouping<string, ValidatorBase> group in (list ?? new List<ValidatorBase>()).Where(v => v.Enabled).GroupBy(v => v.OptionalValidationGroup ?? ""))
            {
                failed = group.Key.Length == 0
                    ? group.FirstOrDefault(v => !v.Validate(control))
                    : group.Any(v => v.Validate(control)) ? null : group.First();
                if (failed != null)
                {
                    break;
                }
            }
            ErrorProvider.SetError(control, failed != null ? failed.ErrorMessage : "");
            return failed == null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && ownProvider != null)
            {
                ownProvider.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
