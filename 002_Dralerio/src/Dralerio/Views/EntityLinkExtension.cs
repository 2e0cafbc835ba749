/*
 * GameObject helpers for EntityLink: fetch it, link by reusing or adding the component, and
 * unlink.
 */
using Entitas;
using UnityEngine;

namespace Dralerio.Views
{
    public static class EntityLinkExtension
    {
        public static EntityLink GetEntityLink(this GameObject gameObject)
        {
            return gameObject.GetComponent<EntityLink>();
        }

        public static EntityLink Link(this GameObject gameObject, Entity entity, Pool pool)
        {
            // Reuses an existing link, so linking twice through this path keeps one component.
            var link = gameObject.GetEntityLink() ?? gameObject.AddComponent<EntityLink>();
            link.Link(entity, pool);
            return link;
        }

        public static void Unlink(this GameObject gameObject)
        {
            // Expects an EntityLink already on the object.
            gameObject.GetEntityLink().Unlink();
        }
    }
}
