// Stand-in for ExitGames.Diagnostics, Exit Games' counter library, which is not served here.
using System;
using System.Threading;

namespace ExitGames.Diagnostics.Counter
{
    public interface ICounter
    {
        string Name { get; }

        // The counter's current value
        float ReadValue();
    }

    public class NumericCounter : ICounter
    {
        public NumericCounter()
        {
        }

        public NumericCounter(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public long RawValue { get; set; }

        public float ReadValue() => RawValue;
    }

    public class CountsPerSecondCounter : ICounter
    {
        private long _count;
        private DateTime _lastRead = DateTime.UtcNow;

        public CountsPerSecondCounter()
        {
        }

        public CountsPerSecondCounter(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void Increment() => Interlocked.Increment(ref _count);

        // Increments per second since the previous read
        public float ReadValue()
        {
            var now = DateTime.UtcNow;
            var seconds = (now - _lastRead).TotalSeconds;
            _lastRead = now;
            var count = Interlocked.Exchange(ref _count, 0);
            return seconds > 0 ? (float) (count / seconds) : 0;
        }
    }
}

namespace ExitGames.Diagnostics.Monitoring
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PublishCounterAttribute : Attribute
    {
    }
}
