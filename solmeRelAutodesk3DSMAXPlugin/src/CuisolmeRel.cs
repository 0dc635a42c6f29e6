/*
 * Base for the plugin's actions: subclasses supply InternalExecute and InternalActionText, all
 * share the category "solmeRel", and Execute runs the subclass work so that any exception becomes
 * a message box instead of reaching the host.
 */
using System;
using System.Windows.Forms;
using UiViewModels.Actions;

namespace _solmeRelAutodesk3DSMAXPlugin
{
  public abstract class CuisolmeRel : CuiActionCommandAdapter
        {
            public abstract void InternalExecute();

            public override string ActionText
            {
                get
                {
                    return InternalActionText;
                }
            }

            public override string Category
            {
                get
                {
                    return InternalCategory;
                }
            }

            public override string InternalCategory
            {
                get
                {
                    return "solmeRel";
                }
            }

            /// <summary>
            /// Only the exception message is shown; the exception type and stack trace are dropped.
            /// </summary>
            public override void Execute(object parameter)
            {
                try
                {
                    InternalExecute();
                }
                catch(Exception e)
                {
                    MessageBox.Show("Uncaught exception occurred: " + e.Message);
                }
            }
        }
}
