/*
 * Holds one legend entry made of a name, a value text and a colour. The parameterless form starts
 * with empty texts and white.
 */
using System.Drawing;

namespace AppFrameWork
{
    public class Legends
    {
        public string Name;
        public string Value;
        public Color Color;

        public Legends()
        {
            Name = "";
            Value = "";
            Color = Color.White;
        }

        public Legends(string name, string value, Color color)
        {
            Name = name;
            Value = value;
            Color = color;
        }
    }
}
