using System.Windows.Controls;
using PriveVel;

namespace BelviVo
{
    public partial class ControllerMessagesList : UserControl
    {
        /// <summary>
        /// When true, entries that are no parameters are left out of the command box.
        /// </summary>
        private bool m_IsParametersList;
        private FenreRelControllerDataContainer m_MessagesDataContainer;

     }
}
