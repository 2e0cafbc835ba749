/*
 * Turns a placed pot object into a gameplay entity over two passes of Init. In stage 0 it builds
 * the entity only when the pot's food has a level above zero, and otherwise destroys the scene
 * object. In stage 1 it points the entity at this object's own linked entity, but only when a
 * separate view prefab is used.
 */
using Entitas;
using Dralerio.Component.GameData;
using Dralerio.Component.Material;
using Dralerio.Component.Placement;
using Dralerio.Component.Touch;
using Dralerio.Utilities;
using Dralerio.Views;
using UnityEngine;

namespace Dralerio.LevelDesign
{
    [RequireComponent(typeof(EntityLink))]
    public class Pot : LevelDesignNode
    {
        public GameObject ViewPrefab;
        public int Capacity;
        public int Remaining;
        public MaterialType MaterialType;

        [HideInInspector]
        public int MaterialExactType;
        private Entity potEntitiy;

        public override void Init(int stage)
        {
            if (stage == 0)
            {
                // The food id is built from the material type and exact type. A level of 0 or
                // below takes the else branch and destroys this GameObject.
                var foodId = Constants.Food.GetFoodId(MaterialType, MaterialExactType);
                var foodLevel = StatHelper.GetFoodLevel(foodId);
                if (foodLevel > 0)
                {
                    var gameplayContext = Pools.sharedInstance.gameplay;
                    potEntitiy = gameplayContext.CreateEntity();
                    // With a prefab, the view starts as null beside an Instantiable component that
                    // holds the prefab. Without one, this scene object becomes the view and is
                    // linked to the entity.
                    if (ViewPrefab != null)
                    {
                        potEntitiy.AddInstantiable(ViewPrefab);
                        potEntitiy.AddView(null);
                    }
                    else
                    {
                        potEntitiy.AddView(this.gameObject);
                        this.gameObject.Link(potEntitiy, gameplayContext);
                    }

                    potEntitiy.AddPot(Capacity, Remaining);
                    potEntitiy.AddMaterial(MaterialType, MaterialExactType);
                    potEntitiy.AddDraggable(DropType.Pot, DragState.OnTable, default(Vec2));
                }
                else
                {
                    Destroy(this.gameObject);
                }
            }
            else if (stage == 1)
            {
                // potEntitiy stays null when stage 0 made no entity. Only the prefab case gets a
                // Placeable naming the entity on this object's EntityLink, because in the other
                // case this object is already linked to the pot itself.
                if (potEntitiy != null &&
                    ViewPrefab != null)
                {
                    var displayView = this.GetComponent<EntityLink>();
                    potEntitiy.AddPlaceable(displayView.Entity);
                }
            }
        }

    }
}
