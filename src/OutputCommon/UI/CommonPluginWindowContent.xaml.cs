using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace OutputCommon.UI
{
    /// <summary>
    /// Base class to be used for User Controls that would be hosted inside of <see cref="CommonPluginWindow"/> class.
    /// </summary>
    public class CommonPluginWindowContent : UserControl
    {
        /// <summary>
        /// The ViewModel of the <see cref="CommonPluginWindowContent"/> User Control.
        /// </summary>
        public CommonPluginWindowViewModel ViewModel
        {
            get
            {
                return DataContext as CommonPluginWindowViewModel;
            }

            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// The container for any additional/specific resource'd data needed by the <see cref="CommonPluginWindowContent"/>.
        /// <note type="">If applicable, place your UserControl resource dictionaries in this list.</note>
        /// </summary>
        public List<ResourceDictionary> AdditionalResourceDictionaries { get; } = new List<ResourceDictionary>();

        /// <summary>
        /// Constructor for the CommonPluginWindowContent class.
        /// </summary>
        public CommonPluginWindowContent()
        { }
    }

}
