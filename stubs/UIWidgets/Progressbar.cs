// Stand-in for the UIWidgets asset's Progressbar: a value from 0 to Max that Animate moves towards a target.
using UnityEngine;

namespace UIWidgets
{
    public class Progressbar : MonoBehaviour
    {
        /// <summary>Steps per second while animating.</summary>
        public float Speed = 50;
        public int Max = 100;
        int value;
        int? target;
        float carry;

        public int Value
        {
            get => value;
            set => this.value = Mathf.Clamp(value, 0, Max);
        }

        public void Animate(int? targetValue = null)
        {
            target = Mathf.Clamp(targetValue ?? Max, 0, Max);
            carry = 0;
        }

        public void Stop() => target = null;

        void Update()
        {
            if (!target.HasValue) return;
            carry += Speed * Time.deltaTime;
            int steps = (int)carry;
            carry -= steps;
            Value = value < target.Value ? Mathf.Min(value + steps, target.Value) : Mathf.Max(value - steps, target.Value);
            if (value == target.Value) target = null;
        }
    }
}
