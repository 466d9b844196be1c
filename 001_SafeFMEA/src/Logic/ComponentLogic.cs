using SafeFMEA.Models;
using System.Collections.Generic;
using System.Linq;

namespace SafeFMEA.Logic
{
    /// <summary>
    /// Groups the items into components: the items that share a Name form one component. An item
    /// with no name yet belongs to the component "".
    /// </summary>
    public class ComponentLogic
    {
        /// <summary>
        /// Component name to the ids of its items.
        /// </summary>
        public Dictionary<string, List<int>> ComponentItemsMap { get; } = new Dictionary<string, List<int>>();

        /// <summary>
        /// Component name to its component.
        /// </summary>
        public Dictionary<string, ComponentModel> ComponentCache { get; } = new Dictionary<string, ComponentModel>();

        public ComponentLogic()
        {
        }

        /// <summary>
        /// Rebuilds the whole map and every component from all items.
        /// </summary>
        public void UpdateComponentItemsData(Dictionary<int, ItemModel> items)
        {
            ComponentItemsMap.Clear();
            ComponentCache.Clear();
            UpdateComponentDataOnItemsAdded(items, items.Values);
        }

        public void UpdateComponentDataOnItemsAdded(Dictionary<int, ItemModel> items, IEnumerable<ItemModel> added)
        {
            foreach (var item in added)
            {
                AddToComponent(items, item.Id, item.Name);
            }
        }

        /// <summary>
        /// A component left with no items goes.
        /// </summary>
        public void UpdateComponentDataOnItemsRemoved(Dictionary<int, ItemModel> items, IEnumerable<ItemModel> removed)
        {
            foreach (var item in removed)
            {
                RemoveFromComponent(items, item.Id, item.Name);
            }
        }

        public void UpdateComponentItemMapOnNameChange(Dictionary<int, ItemModel> items, ItemModel item, string oldName, string newName)
        {
            RemoveFromComponent(items, item.Id, oldName);
            AddToComponent(items, item.Id, newName);
        }

        /// <summary>
        /// Refreshes the safety flag of the item's component.
        /// </summary>
        public void UpdateComponentData(Dictionary<int, ItemModel> items, ItemModel item)
        {
            UpdateSafetyRelated(items, item.Name ?? string.Empty);
        }

        private void AddToComponent(Dictionary<int, ItemModel> items, int id, string name)
        {
            name ??= string.Empty;
            if (!ComponentItemsMap.TryGetValue(name, out var ids))
            {
                ids = new List<int>();
                ComponentItemsMap.Add(name, ids);
                ComponentCache.Add(name, new ComponentModel { Name = name });
            }
            ids.Add(id);
            UpdateSafetyRelated(items, name);
        }

        private void RemoveFromComponent(Dictionary<int, ItemModel> items, int id, string name)
        {
            name ??= string.Empty;
            if (!ComponentItemsMap.TryGetValue(name, out var ids))
                return;

            ids.Remove(id);
            if (ids.Count == 0)
            {
                ComponentItemsMap.Remove(name);
                ComponentCache.Remove(name);
            }
            else
            {
                UpdateSafetyRelated(items, name);
            }
        }

        private void UpdateSafetyRelated(Dictionary<int, ItemModel> items, string name)
        {
            if (ComponentItemsMap.TryGetValue(name, out var ids))
            {
                ComponentCache[name].IsSafetyRelated = ids.Select(id => items[id]).Any(x => x.SafetyViolation || x.HasLatentSafetyViolation);
            }
        }
    }
}
