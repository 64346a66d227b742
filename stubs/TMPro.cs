// Stand-in for TextMeshPro's UI text (not the package): it keeps the text set on it.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
        public void SetText(string sourceText) => text = sourceText;
    }
}
