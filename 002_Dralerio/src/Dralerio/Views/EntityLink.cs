/*
 * Holds the Entitas entity and pool that a GameObject stands for, so Unity callbacks on that
 * object can reach them through Entity.
 */
using UnityEngine;

namespace Dralerio.Views
{
    public class EntityLink : MonoBehaviour
    {
        private Entitas.Entity _entity;
        private Entitas.Pool   _pool;


        public Entitas.Entity Entity { get { return _entity; } }
        public Entitas.Pool   Pool   { get { return _pool; } }

        public void Link (Entitas.Entity entity, Entitas.Pool pool)
        {
            if (entity == _entity && pool == _pool)
            {
                return;
            }

            // Linking to a different pair overwrites the old one without unlinking it first.
            _entity = entity;
            _pool   = pool;
        }

        public void Unlink ()
        {
            if (_entity == null)
            {
                return;
            }

            _entity = null;
            _pool   = null;
        }
    }
}
