/*
 * Resets WPF input controls named by a list of command strings. Each command is looked up in a map
 * to its control, text boxes are emptied and combo boxes lose their selection. Each change runs
 * synchronously on the control's dispatcher thread, so the caller may be on any thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows;

namespace BelviVo
{
    public class DataControlsClear
    {
        public void StartClear(List<string> commandsList, Dictionary<string, Control> commandStringToControl)
        {
            // A null list clears nothing.
            if (commandsList == null)
            {
                return;
            }

            foreach (string tempCommand in commandsList)
            {
                // Commands with no mapped control are skipped.
                if (!commandStringToControl.ContainsKey(tempCommand))
                {
                    continue;
                }

                Control tempControl = commandStringToControl[tempCommand];
                Type type = tempControl.GetType();

                // Matching is by exact short type name, so controls of types derived from TextBox
                // or ComboBox are left unchanged.
                if (type.Name == "TextBox")
                {
                     tempControl.Dispatcher.Invoke(DispatcherPriority.Render, (Action)(() =>
                    {

                        ((TextBox)tempControl).Text = "";
                    }));

                }
                else if(type.Name == "ComboBox")
                {
                    // A SelectedIndex of -1 leaves no item selected.
                    tempControl.Dispatcher.Invoke(DispatcherPriority.Render, (Action)(() =>
                    {
                      ((ComboBox)tempControl).SelectedIndex = -1;

                    }));

                }
            }
        }
    }
}
