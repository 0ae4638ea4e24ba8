using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace OutputCommon.UI
{
    /// <summary>
    /// Base class to be used for User Controls that would be hosted inside of <see cref="CommonPluginDialog"/> class.
    /// <note>
    /// <para>Any resource dictionaries placed in <see cref="AdditionalResourceDictionaries"/> are merged into the hosting <see cref="CommonPluginDialog"/>.</para>
    /// </note>
    /// </summary>
    public class CommonPluginDialogContent : UserControl
    {
        /// <summary>
        /// The ViewModel of the <see cref="CommonPluginDialogContent"/> User Control.
        /// </summary>
        public CommonPluginDialogViewModel ViewModel 
        { 
            get
            {
                // This returns null when DataContext holds any other type.
                return DataContext as CommonPluginDialogViewModel;
            } 
            
            set 
            { 
                DataContext = value; 
            } 
        }

        /// <summary>
        /// The container for any additional/specific resource'd data needed by the <see cref="CommonPluginDialogContent"/>.
        /// <note type="">If applicable, place your UserControl resource dictionaries in this list.</note>
        /// </summary>
        public List<ResourceDictionary> AdditionalResourceDictionaries { get; } = new List<ResourceDictionary>();

        /// <summary>
        /// Constructor for the CommonPluginDialogContent class.
        /// </summary>
        public CommonPluginDialogContent()
        { }
    }

}
