// Stand-in for 3ds Max, the host program: a scene read from a plain text file, one node name a
// line, two spaces of indent a level below the scene's root node.
using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.Max
{
    public class Node : IINode
    {
        public string name;
        public List<Node> children = new List<Node>();
        public bool Selected { get; set; }
        public int NumberOfChildren { get { return children.Count; } }
        public IINode GetChildNode(int i) { return children[i]; }

        public IEnumerable<Node> all()
        {
            yield return this;
            foreach (Node child in children)
            {
                foreach (Node n in child.all())
                {
                    yield return n;
                }
            }
        }
    }

    public class Scene : IGlobal, IInterface13, IHold
    {
        private readonly string rootDir;
        private readonly Node root = new Node { name = "Scene Root" };
        public readonly List<string> undoSteps = new List<string>();
        public string CurFileName { get; private set; }
        public IINode RootNode { get { return root; } }
        public IInterface13 COREInterface13 { get { return this; } }
        public IHold TheHold { get { return this; } }

        /// <summary>
        /// Opens the scene file; rootDir is the 3ds Max root folder that GetDir answers.
        /// </summary>
        public Scene(string rootDir, string sceneFile)
        {
            this.rootDir = rootDir;
            CurFileName = Path.GetFileName(sceneFile);
            List<Node> parents = new List<Node> { root };
            foreach (string line in File.ReadAllLines(sceneFile))
            {
                if (line.Trim() == "")
                {
                    continue;
                }
                int level = Math.Min((line.Length - line.TrimStart(' ').Length) / 2, parents.Count - 1);
                Node node = new Node { name = line.Trim() };
                parents[level].children.Add(node);
                parents.RemoveRange(level + 1, parents.Count - level - 1);
                parents.Add(node);
            }
        }

        /// <summary>
        /// Every value of which gives the same root folder in this stub, while 3ds Max answers a
        /// different folder for each directory id.
        /// </summary>
        public string GetDir(int which)
        {
            return rootDir;
        }

        public void ClearNodeSelection(bool redraw)
        {
            foreach (Node n in root.all())
            {
                n.Selected = false;
            }
        }

        public void SelectNode(IINode node, bool clearSelection)
        {
            if (clearSelection)
            {
                ClearNodeSelection(false);
            }
            ((Node)node).Selected = true;
        }

        public void Begin()
        {
        }

        public void Accept(string name)
        {
            undoSteps.Add(name);
        }

        /// <summary>
        /// Writes an ASCII STL with one empty solid per selected node; false when it can't write.
        /// </summary>
        public bool ExportToFile(string name, bool suppressPrompts, uint options, object exportClassId)
        {
            // This stub ignores suppressPrompts, options and exportClassId and writes only the
            // selected nodes, each as an empty solid. 3ds Max runs the exporter that the class id
            // names and exports the whole scene unless options ask for the selection only.
            try
            {
                using (StreamWriter writer = new StreamWriter(name))
                {
                    foreach (Node n in root.all())
                    {
                        if (n.Selected)
                        {
                            writer.WriteLine("solid " + n.name);
                            writer.WriteLine("endsolid " + n.name);
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
