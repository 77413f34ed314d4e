/*
 * A named state holding an optional update callback, which Update invokes only when one is
 * assigned.
 */
using RBUtil;

namespace ValriTec
{
    public class State
    {
        public State(string name)
        {
            this.name = name;
        }

        private void Update()
        {
            if (this.onUpdate != null)
            {
                this.onUpdate();
            }
        }

        public SMDelegate onUpdate;

        public string name;
    }
}
