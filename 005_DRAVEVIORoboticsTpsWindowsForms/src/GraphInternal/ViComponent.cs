/*
 * Base class for the chart parts Axis, Grid, Legend and Title. It gives each part a
 * PropertyChanged event and a protected virtual OnPropertyChanged hook that subclasses can
 * override.
 */
using System;using System.Diagnostics;using System.Collections.Specialized;using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms.GraphInternal
{
    public abstract class ViComponent
    {
        public event PropertyChangedEventHandler
            PropertyChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        protected virtual void
            OnPropertyChanged(PropertyChangedEventArgs e)
        {
        }

        public ViComponent()
        {
        }
    }
}
