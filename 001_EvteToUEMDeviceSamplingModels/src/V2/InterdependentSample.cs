/*
 * Groups several typed samples into one composite sample whose sample type is the bitwise OR of
 * its entries' types. It builds a hash input by appending its combined type and then each entry's
 * own hash text into one shared StringBuilder. Its nested Validator checks each entry by finding
 * the entry type's own nested validator through InterrogatorCollection.InterdependentSamplesMap.
 * It then calls that validator through a compiled delegate that is built once per type and cached.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2;

[Serializable]
public class InterdependentSample : InterrogatorTypedSample
{
    public List<InterrogatorTypedSample> Entries { get; } = new();
    /// <summary>
    /// Starts at the enum's default value and only gains bits through Add; it never loses them,
    /// even if Entries is changed directly.
    /// </summary>
    private SampleTypes sampleType;
    public override SampleTypes SampleType => sampleType;

    /// <summary>
    /// Returns this so calls can be chained; adding the same type twice leaves the combined type
    /// unchanged.
    /// </summary>
    public InterdependentSample Add(InterrogatorTypedSample interrogatorTypedSampleEntity)
    {
        Entries.Add(interrogatorTypedSampleEntity);
        this.sampleType |= interrogatorTypedSampleEntity.SampleType;
        return this;
    }

    /// <summary>
    /// Entries append into the caller's builder in list order, so the resulting string depends on
    /// that order.
    /// </summary>
    public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
    {
        stringBuilder.Append(SampleType);
        if (Entries == null)
        {
            return stringBuilder.ToString();
        }
        foreach (var entry in Entries)
        {
            entry.GetSampleValueToComputeHash(stringBuilder);
        }
        return stringBuilder.ToString();
    }

    internal sealed class Validator : AbstractValidator<InterdependentSample>
    {
        private Validator()
        {
            // Entries whose type is not in the map, or has no nested validator, are skipped
            // without adding any failure.
            RuleForEach(s => s.Entries).Custom((s, c) =>
            {
                if (!InterrogatorCollection.InterdependentSamplesMap.TryGetValue(
                        s.SampleType, out var entry) ||
                    !Validator.TryGetValidateFunction(entry.Item2, out var validateFunc))
                {
                    return;
                }
                var validationResult = validateFunc(s);
                foreach (var failure in validationResult.Errors)
                {
                    c.AddFailure(failure);
                }
            });
        }
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<Type,Func<InterrogatorTypedSample, FluentValidation.Results.ValidationResult>> 
            ValidateMethodMap = new();

        static bool TryGetValidateFunction(
            Type sampleType,
            out Func<InterrogatorTypedSample, FluentValidation.Results.ValidationResult>? validateFunc)
        {
            // GetOrAdd also caches a null result, so reflection runs at most once per type, apart
            // from possible concurrent first calls.
            validateFunc = ValidateMethodMap.GetOrAdd(
                sampleType, type =>
                {
                    var validatorType = type.GetNestedType("Validator", BindingFlags.NonPublic);

                    if (validatorType == null)
                    {
                        return null;
                    }

                    //Creating = type as sample ()
                    var sampleParameter = System.Linq.Expressions.Expression.Parameter(
                        typeof(InterrogatorTypedSample), "sample");
                    // Builds sample => Instance.Validate((T)sample), with the target validator's
                    // singleton captured as a constant.
                    var sampleConvert = System.Linq.Expressions.Expression.Convert(sampleParameter, type);

                    //Creating = validator.Instance
                    var validatorInstance = System.Linq.Expressions.Expression.Constant(
                        validatorType.GetProperty(nameof(Instance), BindingFlags.NonPublic | BindingFlags.Static)
                            .GetValue(null));

                    //Creating validator.Validate((samleType)s);
                    var method = validatorType.GetMethod(nameof(Validate), new[] { type });

                    var methodCallExpression = System.Linq.Expressions.Expression.Call(
                        validatorInstance, method, sampleConvert
                    );

                    //Creating ValidateMethod
                    var function = System.Linq.Expressions.Expression.Lambda<
                        Func<InterrogatorTypedSample, FluentValidation.Results.ValidationResult>>(
                        methodCallExpression, sampleParameter);

                    return function.Compile();
                });

            return validateFunc != null;
        }

        /// <summary>
        /// The private constructor makes this the only instance; the reflection above reads the
        /// same static property on other nested validators.
        /// </summary>
        internal static Validator Instance { get; } = new();
    }
}
