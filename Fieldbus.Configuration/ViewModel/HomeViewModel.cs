/*
 * On the Action_Home topic, asks HomeViewManager to load the module data and then sets one picture
 * path for each of locations 1 to 3. Each picture setter raises a property change so the bound
 * view can update. IsPageActive is plain bound state with change notification. Any exception
 * during the refresh is logged and not rethrown.
 */
using System;
using Fieldbus.Common.Common;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL;
using Fieldbus.LogUtility;
using NLog;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// Home page: one picture per IO module location, chosen by HomeViewManager from the module
    /// types in the last read.
    /// </summary>
    public class HomeViewModel : ViewModelBase, IViewModel
    {
        private readonly HomeViewManager _homeViewManager = new HomeViewManager();
        private bool _isPageActive = true;
        private string _modImage1;
        private string _modImage2;
        private string _modImage3;

        public bool IsPageActive
        {
            get { return _isPageActive; }
            set
            {
                _isPageActive = value;
                NotifyPropertyChanged("IsPageActive");
            }
        }

        public string ModImage1
        {
            get { return _modImage1; }
            set
            {
                _modImage1 = value;
                NotifyPropertyChanged("ModImage1");
            }
        }

        public string ModImage2
        {
            get { return _modImage2; }
            set
            {
                _modImage2 = value;
                NotifyPropertyChanged("ModImage2");
            }
        }

        public string ModImage3
        {
            get { return _modImage3; }
            set
            {
                _modImage3 = value;
                NotifyPropertyChanged("ModImage3");
            }
        }

        public void Execute(ref DataEventArgs args)
        {
            try
            {
                // Any other topic leaves the pictures unchanged. The match is against the
                // localized action text.
                if (args.Topic == LanguageHandlerService.GetValue("Action_Home"))
                {
                    _homeViewManager.AssignModuleData();
                    // The location numbers 1, 2 and 3 line up with ModImage1, ModImage2 and
                    // ModImage3.
                    ModImage1 = _homeViewManager.AssignModImage(1);
                    ModImage2 = _homeViewManager.AssignModImage(2);
                    ModImage3 = _homeViewManager.AssignModImage(3);
                }
            }
            catch (Exception ex)
            {
                // Pictures assigned before the failure keep their new values.
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Always reports success and resets no state.
        /// </summary>
        public bool Clean()
        {
            return true;
        }
    }
}
