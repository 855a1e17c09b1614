/*
 * Holds named message categories, each shown by its name and listing its messages, plus event
 * arguments that pair a received message text with the numeric id of its user.
 */
using System;
using System.Collections.Generic;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Runtime.Serialization.Formatters.Binary;

namespace PriveVel
{
    public class FenreRelMessageCategory
    {
        public string CategoryName;
        public List<string> MessagesList;

        /// <summary>
        /// Shows the category by CategoryName alone, so a null name gives null text.
        /// </summary>
        public override string ToString()
        {
            return CategoryName;
        }
    }

    public class FenreRelReceiveEventArgs : EventArgs
    {
        public FenreRelReceiveEventArgs(string message, int userId)
        {
            Message = message;
            UserId = userId;
        }

        public string Message { get; set; }
        public int UserId { get; set; }
    }
}
