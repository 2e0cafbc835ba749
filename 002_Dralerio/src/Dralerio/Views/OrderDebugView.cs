/*
 * Shows an order entity's data id as text on a linked debug label, rewriting it whenever the order
 * visual handler is notified.
 */
using Entitas;
using Dralerio.Component.Wave;
using RTLTMPro;
using UnityEngine;

namespace Dralerio.Views
{
    [RequireComponent(typeof(Dralerio.Views.EntityLink))]
    public class OrderDebugView : MonoBehaviour, IOrderVisualHandler
    {
        public RTLTextMeshPro IdText;

        public void OnOrderChanged(Entity entity)
        {
            OrderComponent order = entity.order;

            IdText.text = "" + order.Data.Id;
        }
    }
}
