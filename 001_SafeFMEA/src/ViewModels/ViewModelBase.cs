using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SafeFMEA.ViewModels
{
    /// <summary>
    /// Change notification for the views, and the set of a property by name for model messages.
    /// Only properties with a setter are mapped; a private setter counts, so messages can set ids
    /// that the view only reads.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected abstract Dictionary<string, PropertyInfo> Properties { get; set; }

        protected ViewModelBase()
        {
            if (Properties == null)
            {
                Properties = new Dictionary<string, PropertyInfo>();
                foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    if (property.CanWrite)
                        Properties.Add(property.Name, property);
            }
        }

        protected void RaisePropChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool HasProperty(string name) => Properties.ContainsKey(name);

        public void SetProperty(string name, object value) => Properties[name].SetValue(this, value);

        /// <summary>
        /// Unregisters the view model's messages.
        /// </summary>
        public abstract void Detach();
    }
}
