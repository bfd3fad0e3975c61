/*
 * Validation rule that rejects missing input. A null value, or a string that is empty or only
 * whitespace, yields a failed result with one fixed message; anything else passes. Validate only
 * picks the case through a switch and leaves building the result to GetResult, so the message text
 * lives in one place.
 */
using System.Globalization;
using System.Windows.Controls;

namespace MotorControl.Core.Validators.Rules
{
    /// <summary>
    /// The all empty values are invalid with error message
    /// </summary>
    public class NotEmptyValidationRule : ValidationRule
    {
        /// <summary>
        /// Validates the provided value
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <returns>The <see cref="ValidationResult"/> that describes the outcome</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Only strings are checked for content, so a non-string object such as a boxed 0
            // always passes, while "  " fails.
            return value switch
            {
                null => GetResult(true),
                string s when string.IsNullOrWhiteSpace(s) => GetResult(true),
                _ => GetResult(false),
            };
        }

        /// <summary>
        /// Gets the result of <see cref="Validate(object, CultureInfo)" />.
        /// </summary>
        /// <param name="failure">If set to <c>true</c> the result will be a validation error.</param>
        /// <returns>The <see cref="ValidationResult" /></returns>
        private ValidationResult GetResult(bool failure)
        {
            // A valid result reuses the shared ValidResult instance; a failure builds a new result
            // on each call.
            return failure ? new ValidationResult(false, "Value must be provided.") : ValidationResult.ValidResult;
        }
    }
}
