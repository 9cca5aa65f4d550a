/*
 * Checks that a sequence holds no duplicate items by adding each one to a HashSet, so equality
 * follows T's Equals and GetHashCode. One shared instance per T is exposed through Instance.
 */
using FluentValidation;
using System.Collections.Generic;

namespace EvteTo.UEM.DeviceSampling.Models.PropertyValidators
{
    internal class UniqueValidator<T> : AbstractValidator<IEnumerable<T>>
    {
        internal UniqueValidator()
        {
            RuleFor(t => t)
                .Must(IsUnique)
                .WithMessage($"{typeof(T).Name} must have unique properties.");
        }

        private bool IsUnique(IEnumerable<T> collection)
        {
            var set = new HashSet<T>();
            foreach (var item in collection)
            {
                // Add returns false on the first repeat, so the scan stops there; an empty
                // sequence counts as unique.
                if (!set.Add(item))
                {
                    return false;
                }
            }
            return true;
        }

        internal static AbstractValidator<IEnumerable<T>> Instance { get; } = new UniqueValidator<T>();
    }
}
