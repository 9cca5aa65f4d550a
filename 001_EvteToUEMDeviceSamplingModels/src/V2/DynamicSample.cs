using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// A named value outside the typed samples. It is not a BaseSample, so the collection counts
    /// it apart; as a record it compares by value, which lets the list be checked for duplicates.
    /// </summary>
    public record DynamicSample
    {
        public string Name { get; set; }

        public string Value { get; set; }

        internal sealed class Validator : AbstractValidator<DynamicSample>
        {
            private Validator()
            {
                RuleFor(s => s.Name).NotEmpty().WithName(nameof(Name));
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
