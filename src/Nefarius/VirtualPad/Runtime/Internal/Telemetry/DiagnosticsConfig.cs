/*
 * Shares one ActivitySource and one Meter, both named ServiceName, for runtime tracing and
 * metrics; PostSubmitActions starts its activities from this source.
 */
using System.Diagnostics;
using System.Diagnostics.Metrics;

namespace Nefarius.VirtualPad.Runtime.Internal.Telemetry;

public static class DiagnosticsConfig
{
    // Name of the service for Open Telemetry
    public const string ServiceName = "NefariusVirtualPadRuntime";
    public static readonly ActivitySource ActivitySource = new(ServiceName);

    internal static readonly Meter Meter = new(ServiceName);

    internal static Counter<long> RequestCounter = Meter.CreateCounter<long>("app.request_counter");
}
