/*
 * Base for the per-window settings that LocalPreferences keeps. Through its prefix, Window's
 * values are stored with names such as "WindowXPos". The model overloads are empty hooks for
 * subclasses, and the window overloads need Window to be set.
 */
using ZenreTix.MailLink.Controls.Context;
using System.Windows;

namespace ZenreTix.MailLink.Client.LocalSettings
{
    public abstract class WindowPropertiesPersistenceSettingsBase <TViewModel, TWindow> 
        where TViewModel : class
        where TWindow    : Window
    {
        [RegistryValuePrefix(Prefix = "Window")]
        public WindowSettings Window { get; set; }

        public virtual void ApplyTo(TViewModel model)
        {

        }

        public virtual void ApplyTo(TWindow window)
        {
            Window.ApplyTo(window);
        }

        public virtual void ApplyTo(TViewModel model, TWindow window)
        {
            if (model != null)
                ApplyTo(model);

            if (window != null)
                ApplyTo(window);
        }

        public virtual void GetFrom(TViewModel model)
        {

        }

        public virtual void GetFrom(TWindow window)
        {
            Window.GetFrom(window);
        }

        public virtual void GetFrom(TViewModel model, TWindow window)
        {
            if (model != null) 
                GetFrom(model);

            if (window != null) 
                GetFrom(window);

            // Saves all of LocalPreferences, not only this object, after capturing the model and
            // the window.
            LocalPreferences.Instance.Save();
        }
    }
}
