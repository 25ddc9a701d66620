// Stand-in for UnityScript.Lang.Array, the growable array of UnityScript's runtime library (not
// available here): a list of objects with the members the game's scripts call.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public Array() { }

        // The given values become the elements.
        public Array(params object[] values) { items.AddRange(values); }

        // Setting a larger length pads with null; a smaller one drops the end.
        public int length
        {
            get => items.Count;
            set
            {
                if (value < items.Count) items.RemoveRange(value, items.Count - value);
                while (items.Count < value) items.Add(null);
            }
        }

        public object this[int index]
        {
            get => items[index];
            set { if (index >= items.Count) length = index + 1; items[index] = value; }
        }

        // Appends the value; answers the new length.
        public int push(object value) { items.Add(value); return items.Count; }
        public int Push(object value) => push(value);
        public void Add(object value) => items.Add(value);

        // Removes deleteCount elements from start, puts the given values there; answers the removed ones.
        public Array splice(int start, int deleteCount, params object[] values)
        {
            if (start < 0) start = System.Math.Max(0, items.Count + start);
            start = System.Math.Min(start, items.Count);
            deleteCount = System.Math.Max(0, System.Math.Min(deleteCount, items.Count - start));
            var removed = new Array(items.GetRange(start, deleteCount).ToArray());
            items.RemoveRange(start, deleteCount);
            items.InsertRange(start, values);
            return removed;
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
