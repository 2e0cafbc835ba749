/*
 * At stage 1, turns a pot placed in a level scene into a clickable gameplay entity, but only when
 * the player owns the matching equipment at the required level. MaterialType, plus
 * MaterialExactType for CholoBase and AjilType kinds, picks an equipment key. That key's level
 * decides whether the pot's GameObject is kept, and its stat supplies PortionAtOnce and PrepTime
 * to the Pot and Filler components.
 */
using Entitas;
using Dralerio.Component.Material;
using Dralerio.Component.Touch;
using Dralerio.Utilities;
using Dralerio.Views;
using UnityEngine;

namespace Dralerio.LevelDesign
{
    [RequireComponent(typeof(Views.EntityLink))]
    public class FillablePot : LevelDesignNode
    {
        public MaterialType MaterialType;
        /// <summary>
        /// Read as a CholoBase or AjilType value depending on MaterialType, and stored unchanged in
        /// the Material component.
        /// </summary>
        public int MaterialExactType;
        public bool IsCompleter;
        /// <summary>
        /// Zero or less accepts any owned level; a positive value keeps the pot only when the
        /// equipment is at exactly that level.
        /// </summary>
        public int Level = -1;

        public override void Init(int stage)
        {
            if (stage != 1)
                return;

            // Stays null for material types or exact values that have no case here.
            string equipKey = null;
            
            switch (MaterialType)
            {
                case MaterialType.CholoBase:
                    CholoBase cb = (CholoBase) MaterialExactType;
                    switch (cb)
                    {
                        case CholoBase.Rice:
                            equipKey = Constants.Equipment.RicePot;
                            break;
                        case CholoBase.Bread:
                            equipKey = Constants.Equipment.Furnace;
                            break;
                    }
                    break;
                case MaterialType.Soup:
                    equipKey = Constants.Equipment.SoupPot;
                    break;
                case MaterialType.Ajil:
                    AjilType aj = (AjilType)MaterialExactType;
                    switch (aj)
                    {
                        case AjilType.Peste:
                            equipKey = Constants.Equipment.AjilMakerPeste;
                            break;
                        case AjilType.Badoom:
                            equipKey = Constants.Equipment.AjilMakerBadoom;
                            break;
                        case AjilType.Fandogh:
                            equipKey = Constants.Equipment.AjilMakerFandogh;
                            break;
                    }
                    break;
                case MaterialType.Pashmak:
                    equipKey = Constants.Equipment.Pashmaker;
                    break;
                case MaterialType.FriedMushroom:
                    equipKey = Constants.Equipment.DeepFryer;
                    break;
            }

            var equipmentLevel = StatHelper.GetEquipmentLevel(equipKey);
            // && binds before ||, so the pot is destroyed when the equipment is not owned (level
            // 0), or when Level is positive and differs; e.g. Level 2 with equipment level 3 is
            // destroyed, while Level -1 with level 3 is kept.
            if (Level > 0 && equipmentLevel != Level || equipmentLevel == 0)
            {
                Destroy(gameObject);
                return;
            }
            
            var pools = Pools.sharedInstance;
            var entity = pools.gameplay.CreateEntity();

            entity.AddView(gameObject);
            gameObject.Link(entity, pools.gameplay);

            var stat = StatHelper.GetEquipmentStat(equipKey);
            // With no stat, the entity just created and linked is destroyed again, but the
            // GameObject stays in the scene.
            if (stat == null)
            {
                pools.gameplay.DestroyEntity(entity);
                return;
            }

            entity.AddPot(stat.PortionAtOnce, 0);
            entity.AddFiller(false, stat.PrepTime, 0);
            entity.AddMaterial(MaterialType, MaterialExactType);
            entity.isClickable = true;

            if (IsCompleter)
                entity.isCompleter = true;
        }
    }
}
