/*
 * Exports the whole open scene to a temporary STL file and hands it to _telvaBex for upload, with
 * four actions built on CuisolmeRel. UploadStl selects every node, names the file after the scene,
 * lets _telvaBex adjust the export options, exports into its upload directory, calls uploadForm
 * with a postAction code and then deletes the file. Upload, Print and IndustrialQ differ only in
 * that code (0, 1, 2), while Account opens the account form instead.
 */
using System;
using System.Windows.Forms;
using Autodesk.Max;

namespace _solmeRelAutodesk3DSMAXPlugin
{
public class StlUploader
{
    /// <summary>
    /// Depth-first walk below the given node. Passing false to SelectNode keeps the existing
    /// selection, and each newly selected node gets its own undo entry named "Select".
    /// </summary>
    private static void SelectChildNodes(IINode node)
    {
          int nchild = node.NumberOfChildren;
          for (int j = 0; j < nchild; j++)
          {
              IINode n = node.GetChildNode(j);
              if(!n.Selected) 
              {
                  GlobalInterface.Instance.TheHold.Begin();
                  GlobalInterface.Instance.COREInterface13.SelectNode(n, false);
                  GlobalInterface.Instance.TheHold.Accept("Select");
              }
              SelectChildNodes(n);
          }
    }
    public static void SelectAllNodes()
    {
         IInterface13 core = GlobalInterface.Instance.COREInterface13;
         // The root itself is never selected, only its descendants.
         core.ClearNodeSelection(true);
         IINode n = core.RootNode;
          SelectChildNodes(n);
    }

    public static void UploadStl(int postAction)
    {
         IInterface13 core = GlobalInterface.Instance.COREInterface13;
         SelectAllNodes();
         // Keeps the text before the first dot, so "part.v2.max" gives "part".
         string sceneName = core.CurFileName.Split(new char[] { '.' })[0];


         _telvaBex.ExportOptions exp = new _telvaBex.ExportOptions();
         exp.fileName = sceneName;
         // Export runs only when this returns true, and the ref call may change exp.fileName,
         // which then names the output file.
         if (_telvaBex.Plugin.initStlExportOptions(ref exp, 6))
         {

             string stlDir = _telvaBex.Plugin.getTargetUploadDirectory();

             // The directory is joined by plain concatenation, so it must already end with a
             // separator.
             string stlFileName = stlDir + exp.fileName + ".stl";

             // True suppresses the exporter's prompts, and the ".stl" extension selects the
             // exporter. On failure the method returns before any upload.
             if (!core.ExportToFile(stlFileName, true, 0, null))
             {
                 MessageBox.Show("Can't export to STL", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                 return;
             }

             _telvaBex.Plugin.uploadForm(stlFileName, "Autodesk 3ds Max 2020", postAction);
             // The file is deleted only after uploadForm returns.
             if (System.IO.File.Exists(stlFileName))
             {
                 System.IO.File.Delete(stlFileName);
             }
         }
    }

}
    public class CuiUploadScene : CuisolmeRel
    {
        public override void InternalExecute()
        {
            StlUploader.UploadStl(0);
        }

        public override string InternalActionText
        {
            get
            {
                return "Upload";
            }
        }
    }

    public class CuiPrintScene : CuisolmeRel
    {
        public override void InternalExecute()
        {
            StlUploader.UploadStl(1);
        }

        public override string InternalActionText
        {
            get
            {
                return "Print";
            }
        }
    }

    public class CuiIndustrialQScene : CuisolmeRel
    {
        public override void InternalExecute()
        {
            StlUploader.UploadStl(2);
        }

        public override string InternalActionText
        {
            get
            {
                return "IndustrialQ";
            }
        }
    }
    public class CuiAccountScene : CuisolmeRel
    {
        public override void InternalExecute()
        {
            _telvaBex.Plugin.accountForm();
        }

        public override string InternalActionText
        {
            get
            {
                return "Account";
            }
        }
    }
}
