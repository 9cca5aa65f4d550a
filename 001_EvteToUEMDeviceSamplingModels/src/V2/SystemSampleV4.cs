/*
 * Adds nothing to SystemSampleV3 and inherits every property and the hash text unchanged under its
 * own type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class SystemSampleV4 : SystemSampleV3
    {
    }
}
