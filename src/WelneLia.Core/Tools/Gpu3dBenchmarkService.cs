/*
 * Measures floating-point throughput by repeatedly multiplying two fixed 96 by 96 matrices on a
 * thread-pool task until a timed cancellation fires. Start first stops any earlier run, resets
 * state under the lock and launches Run, which publishes a running GFLOPS average and then a final
 * figure. Shared fields go through one lock, and ProgressChanged fires from both the caller's
 * thread and the worker.
 */
namespace WelneLia.Core.Tools;

public sealed class Gpu3dBenchmarkService : IDisposable
{
    private readonly object _sync = new();
    private CancellationTokenSource? _cts;
    private Task? _task;
    private double _gflops;
    private bool _running;

    public bool IsRunning { get { lock (_sync) return _running; } }
    public double Gflops { get { lock (_sync) return _gflops; } }
    public event Action? ProgressChanged;

    public void Start(int durationSeconds = 15)
    {
        Stop();
        lock (_sync)
        {
            _running = true;
            _gflops = 0;
            // The duration is clamped to 5 to 60 seconds, and the token source cancels itself
            // after that time, so the loop ends without a Stop call.
            _cts = new CancellationTokenSource(TimeSpan.FromSeconds(Math.Clamp(durationSeconds, 5, 60)));
        }
        _task = Task.Run(() => Run(_cts.Token));
        ProgressChanged?.Invoke();
    }

    public void Stop()
    {
        _cts?.Cancel();
        // Waits at most two seconds and ignores any exception, so Stop returns even if the worker
        // is still running.
        try { _task?.Wait(2000); } catch { }
        lock (_sync) _running = false;
        ProgressChanged?.Invoke();
    }

    private void Run(CancellationToken cancellationToken)
    {
        const int size = 96;
        var a = new double[size * size];
        var b = new double[size * size];
        var c = new double[size * size];
        // A fixed seed gives identical input matrices on every run.
        var random = new Random(42);
        for (var i = 0; i < a.Length; i++) { a[i] = random.NextDouble(); b[i] = random.NextDouble(); }
        long operations = 0;
        var measureStart = DateTime.UtcNow;
        while (!cancellationToken.IsCancellationRequested)
        {
            Multiply(a, b, c, size);
            // Each inner step is one multiply and one add, so one multiply counts 2 × 96³ =
            // 1,769,472 operations.
            operations += 2L * size * size * size;
            var elapsed = DateTime.UtcNow - measureStart;
            // measureStart is never reset, so after 500 ms every iteration publishes the average
            // since start.
            if (elapsed.TotalMilliseconds > 500)
            {
                var seconds = (DateTime.UtcNow - measureStart).TotalSeconds;
                lock (_sync) _gflops = operations / seconds / 1_000_000_000.0;
                ProgressChanged?.Invoke();
            }
        }
        var totalSeconds = (DateTime.UtcNow - measureStart).TotalSeconds;
        lock (_sync)
        {
            // A zero elapsed time reports 0 instead of dividing by zero.
            _gflops = totalSeconds <= 0 ? 0 : operations / totalSeconds / 1_000_000_000.0;
            _running = false;
        }
        ProgressChanged?.Invoke();
    }

    private static void Multiply(double[] a, double[] b, double[] c, int size)
    {
        Array.Clear(c);
        for (var row = 0; row < size; row++)
            for (var column = 0; column < size; column++)
            {
                double sum = 0;
                for (var k = 0; k < size; k++)
                    sum += a[row * size + k] * b[k * size + column];
                c[row * size + column] = sum;
            }
    }

    public void Dispose() => Stop();
}
