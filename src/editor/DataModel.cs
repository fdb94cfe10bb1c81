using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace zalrerix.editor {
    /// <summary>
    /// Document side of the observer pattern: every subscribed observer gets each notice.
    /// </summary>
    public class DocumentObservable<T> {
        List<IObserver<T>> observers = new List<IObserver<T>>();

        public void Subscribe(IObserver<T> observer) {
            this.observers.Add(observer);
        }

        protected void notifyObservers(T value) {
            foreach (var observer in this.observers) {
                observer.OnNext(value);
            }
        }
    }


    /// <summary>
    /// Base of the view models: raises PropertyChanged so that WPF bindings refresh.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name) {
            var p = this.PropertyChanged;
            if (p != null)
                p(this, new PropertyChangedEventArgs(name));
        }
    }
}
