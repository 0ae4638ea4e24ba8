using System;

namespace OutputCommon.ValidationRules
{
    /// <summary>
    /// The TextValidationArgs passed with each request go to every subscriber.
    /// </summary>
    public interface ITextValidationOperation
    {
        /// <summary>
        /// The option window requests the UI bindings get reevaluated for the validation rules.
        /// </summary>
        event EventHandler<TextValidationArgs> RequestUpdateTextValidation;
    }
}
