/*
 * Builds a display tree from the nested dictionaries, lists and strings produced by parsing a
 * source. Dictionary entries become named nodes and list items become index nodes like "[0]". Each
 * node links to its parent, which lets it compute a dotted path used for bindings.
 */
using System.Collections;

namespace ScreensInternals.Sources;

public class TreeNode
{
    public string Name { get; set; }

    public string Value { get; set; }

    public List<TreeNode> Children { get; set; } = new();

    public TreeNode Parent { get; set; }

    /// <summary>
    /// Walks up the parents, so Root → a → [0] yields "Root.a.[0]", and a node with no parent
    /// yields just its name.
    /// </summary>
    public string Path => Parent?.Path + (Parent != null ? "." : "") + Name;

    public static TreeNode CreateTree(dynamic obj)
    {
        var parent = new TreeNode
        {
            Parent = null
        };
        parent.Name = "Root";

        BuildTree(obj, parent);
        return parent;
    }

    /// <summary>
    /// String is tested before IEnumerable so text is not split into characters. Numbers and
    /// booleans add no nodes; their text was already set by the parent entry via GetValueText.
    /// </summary>
    private static void BuildTree(dynamic item, TreeNode node)
    {
        if (item is KeyValuePair<string, object> kvp)
        {
            var child = new TreeNode
            {
                Parent = node
            };
            child.Name = kvp.Key;

            child.Value = GetValueText(kvp.Value);

            node.Children.Add(child);

            BuildTree(kvp.Value, child);
        }
        else if (item is IDictionary<string, object> dict)
        {
            foreach (var pair in dict) BuildTree(pair, node);
        }
        else if (item is string text)
        {
            node.Value = text;
        }
        else if (item is IEnumerable enumerable)
        {
            var index = 0;
            foreach (var child in enumerable)
            {
                var childNode = new TreeNode
                {
                    Parent = node
                };
                childNode.Name = $"[{index}]";
                childNode.Value = "";

                node.Children.Add(childNode);

                BuildTree(child, childNode);
                index++;
            }
        }
    }

    /// <summary>
    /// Null gives "null", arrays give "[]", and an ArrayList gives its count. Generic types such as
    /// List&lt;object&gt; give "{}". Anything else uses ToString, so 42 gives "42".
    /// </summary>
    private static string GetValueText(object obj)
    {
        if (obj == null) return "null";

        var type = obj.GetType();

        if (type.IsArray) return "[]";

        if (obj is ArrayList aList)
            return $"[{aList.Count}]";

        if (type.IsGenericType) return "{}";

        return obj?.ToString();
    }
}
