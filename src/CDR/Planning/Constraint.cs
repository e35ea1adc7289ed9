namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A constraint on a part of an application's page (<see cref="ConstraintControlType"/>): how that
	/// part is offered (<see cref="Setting"/>). A constraint belongs either to an application type
	/// (its Milestone is the reserved key 1) or to a milestone (its ApplicationTypeKey is the reserved key 1).
	/// </summary>
	public interface IConstraint : IBusinessComponent
	{
		int ConstraintKey { get; set; }
		string ConstraintName { get; set; }
		IApplicationType ApplicationTypeKey { get; }
		IApplicationProcessState Milestone { get; }
		CDRConstraintControlEnum ConstraintControlType { get; set; }
		CDRConstraintsEnum Setting { get; set; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.Constraint component.
	/// </summary>
	public class Constraint : BusinessComponent, IConstraint
	{
		private IApplicationType m_ApplicationTypeKey;
		private IApplicationProcessState m_Milestone;

		/// <summary>The key of the constraint.</summary>
		public int ConstraintKey { get; set; }

		/// <summary>The name shown for the part of the page constrained.</summary>
		public string ConstraintName { get; set; }

		/// <summary>The application type the constraint belongs to (key 1: it belongs to a milestone).</summary>
		public IApplicationType ApplicationTypeKey
		{
			get
			{
				// Read-only and created on first read. Set the key on the object returned; it
				// cannot be replaced.
				if (m_ApplicationTypeKey == null)
					m_ApplicationTypeKey = new ApplicationType();
				return m_ApplicationTypeKey;
			}
		}

		/// <summary>The milestone the constraint belongs to (key 1: it belongs to an application type).</summary>
		public IApplicationProcessState Milestone
		{
			get
			{
				// Read-only and created on first read, like ApplicationTypeKey.
				if (m_Milestone == null)
					m_Milestone = new ApplicationProcessState();
				return m_Milestone;
			}
		}

		/// <summary>The part of the page constrained.</summary>
		public CDRConstraintControlEnum ConstraintControlType { get; set; }

		/// <summary>How the part is offered.</summary>
		public CDRConstraintsEnum Setting { get; set; }

		/// <summary>A new constraint on the part <paramref name="control"/>, named after it and set to Default.</summary>
		internal static Constraint NewConstraint(CDRConstraintControlEnum control)
		{
			Constraint constraint = new Constraint();
			constraint.ConstraintControlType = control;
			// ProcessingPeriod is the only part given a spelled-out name. Every other part is
			// named by its enum name as it stands.
			constraint.ConstraintName = control == CDRConstraintControlEnum.ProcessingPeriod ? "Processing Period" : control.ToString();
			constraint.Setting = CDRConstraintsEnum.Default;
			return constraint;
		}
	}

	/// <summary>
	/// The constraints of an application type or of a milestone.
	/// </summary>
	public interface IConstraintCollection : System.Collections.IEnumerable
	{
		int ApplicationTypeKey { get; set; }
		int Milestone { get; set; }
		bool IsLoaded { get; }
		int Count { get; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ConstraintCollection component.
	/// </summary>
	public class ConstraintCollection : BusinessComponentCollection<Constraint>, IConstraintCollection
	{
		/// <summary>The key of the application type whose constraints are loaded (1: those of a milestone); 0: any.</summary>
		public int ApplicationTypeKey { get; set; }

		/// <summary>The key of the milestone whose constraints are loaded (1: those of an application type); 0: any.</summary>
		public int Milestone { get; set; }

		/// <summary>Loads the constraints of <see cref="ApplicationTypeKey"/> and <see cref="Milestone"/>.</summary>
		public override Result Load()
		{
			// 0 sets no filter on that field, but 1 is a real value. ApplicationTypeKey 1 with
			// Milestone 9 gives "ApplicationTypeKey = 1 AND Milestone = 9": the constraints of
			// milestone 9.
			string filter = null;
			if (ApplicationTypeKey != 0)
				filter = "ApplicationTypeKey = " + ApplicationTypeKey;
			if (Milestone != 0)
				filter = (filter == null ? "" : filter + " AND ") + "Milestone = " + Milestone;
			// With both at 0 the filter stays null and every constraint is loaded.
			return Load(filter, null);
		}

		/// <summary>Whether the list holds a constraint on the part <paramref name="control"/>.</summary>
		internal bool Contains(CDRConstraintControlEnum control)
		{
			// Scans only the items already loaded. It does not load them.
			foreach (Constraint constraint in m_Items)
			{
				if (constraint.ConstraintControlType == control)
					return true;
			}
			return false;
		}
	}
}
