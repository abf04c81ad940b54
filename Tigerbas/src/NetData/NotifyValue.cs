using System.Collections.Generic;
using System.ComponentModel;

namespace Tiger.bas.NetData
{
    /// <summary>
    /// A block value with its bounds. The bounds are only carried along: a value outside them is
    /// kept as it is. PropertyChanged is raised when Value changes.
    /// </summary>
    public class NotifyValue<T> : INotifyValue, INotifyPropertyChanged
    {
        private T _value;
        public T max;
        public T min;

        public NotifyValue() { }

        public NotifyValue(T value)
        {
            _value = value;
        }

        public NotifyValue(T min, T max)
        {
            this.min = min;
            this.max = max;
        }

        public NotifyValue(T min, T max, T value)
            : this(min, max)
        {
            _value = value;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                    return;
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public T Max
        {
            get { return max; }
            set { max = value; }
        }

        public T Min
        {
            get { return min; }
            set { min = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
