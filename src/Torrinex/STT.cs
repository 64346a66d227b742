using System;
using UnityEngine;

namespace Torrinex
{
    // Attribute to hide an enum value (or member) from the generated transition table
    [AttributeUsage(AttributeTargets.Field)] // targets enum members/fields
    public class HideInTransitionTableAttribute : Attribute { }

    [Serializable]
    public class STTRow
    {
        public bool[] columns;
    }

    [Serializable]
    public class SerializedTransitionTable<T> where T : Enum
    {
        /// <summary>
        /// Row index is the source state and column index the target state, both taken from the
        /// enum's integer value.
        /// </summary>
        [SerializeField] public STTRow[] rows;

        /// <summary>
        /// Initializes the underlying serialized table to match the number of <typeparamref name="T"/> enum values.
        /// This creates a square table (N x N) where N = number of enum states, and all entries are false.
        /// Call this once (for example in the inspector helper or an editor menu) to create/reset the table.
        /// </summary>
        public void Init()
        {
            // Counts declared values, so indices only line up when the enum runs 0..N-1 without
            // gaps.
            int count = Enum.GetValues(typeof(T)).Length;
            // allocate outer array
            rows = new STTRow[count];
            for (int i = 0; i < count; i++)
            {
                // allocate and size inner array; default false for all transitions
                rows[i] = new STTRow { columns = new bool[count] };
            }
        }

        /// <summary>
        /// Ensures `rows` and each `STTRow.columns` are sized to the number of enum values.
        /// Call before reading/writing to make the table robust against enum changes.
        /// </summary>
        public void EnsureInitialized()
        {
            int count = Enum.GetValues(typeof(T)).Length;

            // If rows array missing or wrong size, re-init
            if (rows == null || rows.Length != count)
            {
                // A changed row count discards every stored transition, not only the new rows.
                Init();
                return;
            }

            // Ensure each row's columns array is the correct size.
            for (int i = 0; i < count; i++)
            {
                if (rows[i] == null)
                    rows[i] = new STTRow();

                if (rows[i].columns == null || rows[i].columns.Length != count)
                {
                    // Attempt to preserve existing values when resizing (may drop overflow)
                    var old = rows[i].columns;
                    rows[i].columns = new bool[count];
                    if (old != null)
                    {
                        // Growing from 3 to 4 columns keeps the first 3 values and the new one is
                        // false; shrinking drops the trailing ones.
                        int copyLen = Math.Min(old.Length, count);
                        Array.Copy(old, rows[i].columns, copyLen);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether a transition from `from` to `to` is allowed.
        /// Always returns false if from == to (self-transitions prohibited).
        /// </summary>
        public bool CanTransition(T from, T to)
        {
            // ensure internal arrays are consistent before reading
            EnsureInitialized();

            // Enum values are converted to int to index rows and columns directly.
            int fi = Convert.ToInt32(from);
            int ti = Convert.ToInt32(to);

            // Explicitly prohibit transitions from the same state to itself.
            if (fi == ti)
                return false;

            // Safe bounds check before indexing.
            if (rows == null || fi < 0 || fi >= rows.Length || rows[fi] == null || rows[fi].columns == null || ti < 0 || ti >= rows[fi].columns.Length)
                return false;

            return rows[fi].columns[ti];
        }
    }
}
