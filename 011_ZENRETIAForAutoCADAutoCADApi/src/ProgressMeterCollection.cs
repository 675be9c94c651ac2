/*
 * Forwards item additions and the expected total to callbacks that are reporting progress. The
 * plain collection holds caller-supplied delegates. The meter subclass shows an AutoCAD progress
 * meter instead. It advances one step per Add and must be disposed to stop the meter.
 */
using Autodesk.AutoCAD.Runtime;
using System;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public class ProgressCollection<T>
    {
        private readonly Action<int> _setMaximum;
        private readonly Action<T> _add;
        public ProgressCollection(Action<int> setMaximum, Action<T> add)
        {
            _setMaximum = setMaximum;
            _add = add;
        }

        public virtual void Add(T item)
        {
            _add.Invoke(item);
        }

        public virtual void SetMaximum(int maximum)
        {
            _setMaximum.Invoke(maximum);
        }
    }

    public class ProgressMeterCollection<T> : ProgressCollection<T>, IDisposable
    {
        private readonly ProgressMeter _progressMeter;

        public ProgressMeterCollection(string displayString, Action<T> add)
            : base(null, add)
        {
            _progressMeter = new ProgressMeter();
            _progressMeter.Start(displayString);
        }

        public override void Add(T item)
        {
            // The item callback runs before the meter step, so the meter counts only items already
            // handed on.
            base.Add(item);

            _progressMeter.MeterProgress();
        }

        public override void SetMaximum(int maximum)
        {
            _progressMeter.SetLimit(maximum);
        }

        public void Dispose()
        {
            _progressMeter.Stop();
            _progressMeter.Dispose();
        }
    }
}
