using System.Windows.Controls;
using PriveVel;

namespace BelviVo
{
    public partial class ControllerMessagesList : UserControl
    {
        /// <summary>
        /// When true, commands flagged NA are left out of the command box.
        /// </summary>
        private bool m_IsParametersList;
        private FenreRelControllerDataContainer m_MessagesDataContainer;

     }
}
