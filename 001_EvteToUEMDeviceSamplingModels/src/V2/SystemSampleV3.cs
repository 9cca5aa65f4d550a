/*
 * Adds nothing to SystemSampleV2 and reuses all of its properties and hash text under a separate
 * type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class SystemSampleV3 : SystemSampleV2
    {
    }
}
