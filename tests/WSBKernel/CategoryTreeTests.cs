using System.Linq;
using WSBKernel;
using Xunit;

namespace Tests.WSBKernel
{
    /// <summary>
    /// The category tree the panel shows: moves keep a subtree whole, depth and height give the
    /// tree's limits, and a selection opens the nodes above it.
    /// </summary>
    public class CategoryTreeTests
    {
        private static CTreeNode Node(CTreeNode parent, string id)
        {
            CTreeNode node = new CTreeNode(parent, id, id, CTreeNode.StickState.Show);
            parent?.AddMember(node, true);
            return node;
        }

        [Fact]
        public void CutAndPasteMoveASubtree()
        {
            CategoryTree tree = new CategoryTree();
            CTreeNode all = Node(null, "all"), d = Node(all, "d"), a = Node(all, "a"), b = Node(a, "b"), c = Node(b, "c");
            tree.RootNodes.Add(all);
            Assert.Equal(new[] { "a", "d" }, all.Members.Select(m => m.ID));
            Assert.Equal(3, a.GetSubTreeHeight());
            Assert.True(a.ContainsNode("c"));

            tree.Cut(b);
            Assert.Null(tree.GetNode("c"));
            Assert.True(tree.Paste("d"));
            Assert.True(d.IsDirectChild("b"));
            Assert.Equal("d", b.ParentID);
            Assert.Equal(3, c.GetDepth());
            Assert.Empty(a.Members);
            Assert.False(tree.Paste("a"));

            Assert.True(tree.SelectNode("c"));
            Assert.True(c.IsSelected && b.IsExpand && d.IsExpand);
            Assert.False(tree.SelectNode("gone"));
        }

        [Fact]
        public void OnlyTheLastExpandedNodeStaysOpen()
        {
            CategoryTree tree = new CategoryTree();
            CTreeNode x = Node(null, "x"), y = Node(null, "y");
            tree.RootNodes.Add(x);
            tree.RootNodes.Add(y);
            x.IsExpand = y.IsExpand = true;
            tree.CollapseLastNodeOnExpand("x");
            tree.CollapseLastNodeOnExpand("y");
            Assert.False(x.IsExpand);
            Assert.True(y.IsExpand);
            tree.ClearLastExpandedTreeCount();
            Assert.Equal(-1, y.Count);
        }
    }
}
