/*
 * Holds one source/target pair as two notifying wrappers, and cloning builds fresh wrappers around
 * the same values.
 */
using System;

namespace TabManager.ViewModel
{
    public class PassedValueListViewModel : ICloneable
    {
        public PassedValueListViewModel(object source, object target)
        {
            this.Source = new FormularPropertyBase() { Value = source };
            this.Target = new FormularPropertyBase() { Value = target };
        }

        public FormularPropertyBase Source { get; set; }

        public FormularPropertyBase Target { get; set; }

        public object Clone()
        {
            // Only the wrappers are new; the Source and Target values themselves are shared with
            // the original.
            return new PassedValueListViewModel(Source.Value, Target.Value);
        }
    }
}
