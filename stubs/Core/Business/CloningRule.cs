// Stand-in for the Welririx platform: the rules by which a component is cloned with its child
// collections. A rule names a child collection of the component it applies to ("this" for the
// component itself), the items of that collection to copy (Filter), the fields of the copies that
// point to other copied components and must point to their copies instead (m_oReferenceRepairItems),
// and the rules of the items' own child collections.
namespace Welririx.Core.Business
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;

	/// <summary>Whether an item of a child collection is copied.</summary>
	public delegate bool CloningFilter(IComponent component);

	/// <summary>A rule of the cloning of a component and of its child collections.</summary>
	public class CloningRule
	{
		/// <summary>The fields of the copies that point to copied components and are repaired to point to their copies.</summary>
		public List<string> m_oReferenceRepairItems = new List<string>();

		private readonly List<CloningRule> m_ChildRules = new List<CloningRule>();

		/// <summary>A rule for the child collection named <paramref name="collection"/> ("this": the component cloned).</summary>
		public CloningRule(string collection)
		{
			Collection = collection;
		}

		/// <summary>The name of the child collection property the rule copies ("this": the component cloned).</summary>
		public string Collection { get; private set; }

		/// <summary>The items copied; all when null.</summary>
		public CloningFilter Filter { get; set; }

		/// <summary>Adds the rule of a child collection of the items this rule copies.</summary>
		public void AddChildCloningRule(CloningRule rule)
		{
			m_ChildRules.Add(rule);
		}

		/// <summary>
		/// Adds a copy of <paramref name="source"/> and, by the child rules, copies of the items of its
		/// child collections; then repairs the reference fields the rules name, so that the copies
		/// point to the copies of the components they pointed to.
		/// </summary>
		public Result Clone(BusinessComponent source, out BusinessComponent copy)
		{
			Dictionary<string, BusinessComponent> copies = new Dictionary<string, BusinessComponent>();
			List<KeyValuePair<CloningRule, BusinessComponent>> added = new List<KeyValuePair<CloningRule, BusinessComponent>>();

			Result result = Copy(source, copies, added, out copy);
			if (!result.IsSuccess)
				return result;

			foreach (KeyValuePair<CloningRule, BusinessComponent> item in added)
			{
				if (item.Key.Repair(item.Value, copies))
					result += item.Value.Update();
				if (!result.IsSuccess)
					break;
			}
			return result;
		}

		/// <summary>Adds a copy of <paramref name="source"/> and of the items its child rules select, recording each copy by the original it copies.</summary>
		private Result Copy(BusinessComponent source, Dictionary<string, BusinessComponent> copies, List<KeyValuePair<CloningRule, BusinessComponent>> added, out BusinessComponent copy)
		{
			copy = (BusinessComponent)Activator.CreateInstance(source.GetType());
			copy.CopyValues(source);
			Result result = copy.Add();
			if (!result.IsSuccess)
				return result;
			copies[Id(source)] = copy;
			added.Add(new KeyValuePair<CloningRule, BusinessComponent>(this, copy));

			foreach (CloningRule rule in m_ChildRules)
			{
				PropertyInfo property = source.GetType().GetProperty(rule.Collection);
				IEnumerable items = property == null ? null : property.GetValue(source, null) as IEnumerable;
				if (items == null)
					continue;
				foreach (BusinessComponent item in items)
				{
					if (rule.Filter != null && !rule.Filter(item))
						continue;
					BusinessComponent itemCopy;
					result += rule.Copy(item, copies, added, out itemCopy);
					if (!result.IsSuccess)
						return result;
				}
			}
			return result;
		}

		/// <summary>Points the reference fields of <paramref name="copy"/> named by the rule to the copies of what they point to; whether any changed.</summary>
		private bool Repair(BusinessComponent copy, Dictionary<string, BusinessComponent> copies)
		{
			bool changed = false;
			foreach (string field in m_oReferenceRepairItems)
			{
				PropertyInfo property = copy.GetType().GetProperty(field);
				BusinessComponent reference = property == null ? null : property.GetValue(copy, null) as BusinessComponent;
				BusinessComponent referenceCopy;
				if (reference != null && copies.TryGetValue(Id(reference), out referenceCopy))
				{
					reference.PrimaryKey = referenceCopy.KeyValue;
					changed = true;
				}
			}
			return changed;
		}

		/// <summary>The class and key of a component.</summary>
		private static string Id(BusinessComponent component)
		{
			return component.GetType().Name + "@" + Convert.ToString(component.KeyValue);
		}
	}
}
