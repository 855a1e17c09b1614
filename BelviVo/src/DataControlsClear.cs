/*
 * Blanks the on-screen controls bound to a set of command names, going through each control's
 * dispatcher so it can run from any thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace BelviVo
{
    public class DataControlsClear
    {
        public void StartClear(List<string> commandsList, Dictionary<string,Control> commandStringToControl)
        {
            if (commandsList == null) return;
            
            // Commands with no control in the map are skipped. The check uses the exact runtime
            // type name, so only plain TextBox and ComboBox controls are blanked; other controls,
            // including derived types, are left as they are.
            foreach (string command in commandsList)
            {
                Control control;
                if (commandStringToControl.ContainsKey(command))
                {
                    control = commandStringToControl[command];
                    Type controlType = control.GetType();
                    if (controlType.Name == "TextBox")
                    {


                        control.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                               delegate()
                                               {
                                                   ((System.Windows.Controls.TextBox)control).Text = "";

                                               }
                            ));
                    }
                    else if (controlType.Name == "ComboBox")
                    {

                        // Index -1 leaves the combo box with no selection.
                        control.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                                      delegate()
                                                      {
                                                          ((System.Windows.Controls.ComboBox)control).SelectedIndex = -1;

                                                      }
                                   ));
                    }
                }
            }
        }
    }
}
