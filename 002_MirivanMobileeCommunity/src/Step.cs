/*
 * Stores one step of a circuit, with its position, order and texts, in the steps table, and
 * implements IGeolocalizable. Its actions are loaded from GameAction by StepId on first access and
 * then cached. GetResources combines the step's thumbnail with the resources of each of those
 * actions.
 */
using System;
using SQLite;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Mirivan.Mobile.eCommunity
{
	[ActiveDatabase("ActiveDatabase.ECommunity")]
	[Table("steps")]
	[DataContract]
	public class Step : ActiveRecord.Mobile.ActiveModel<Step>, IGeolocalizable
	{
		[PrimaryKey]
		[DataMember(Name = "id")]
		public string Id { get; set; }
		
		[DataMember(Name = "title")]
		public string Title{ get; set; }

		[DataMember(Name = "type")]
		public StepType Type{ get; set; }

		[DataMember(Name = "circuit_id")]
		public string CircuitId{ get; set; }
		
		[DataMember(Name = "latitude")]
		public double Latitude{ get; set; }
		
		[DataMember(Name = "longitude")]
		public double Longitude{ get; set; }

		[DataMember(Name = "order")]
		public int Order{ get; set; }

		[DataMember(Name = "instruction_to_next_step")]
		public string InstructionToNextStep{ get; set; }

		[DataMember(Name = "description")]
		public string Description{ get; set; }
		
		[DataMember(Name = "thumbnail_url")]
		public string ThumbnailUrl{ get; set; }

		[DataMember(Name = "informations")]
		public string Informations{ get; set; }

		[DataMember(Name = "alert_radius")]
		public int AlertRadius { get; set; }

		/// <summary>
		/// Locked and HasMarkers have no DataMember, so under DataContract's opt-in rule they are
		/// not read from JSON. They are still stored as table columns.
		/// </summary>
		public bool Locked { get; set; }
		public bool HasMarkers
		{
			get;
			set;
		}



		[IgnoreDataMember]
		[Ignore]
		public List<GameAction> Actions
		{
			// The first query is cached in _actions. Actions that are added or removed later are
			// not seen by this instance; a new Step instance queries again.
			get
			{
				if (_actions == null)
				{
					_actions = GameAction.Where(action => action.StepId == Id).ToList();
				}
				return _actions;
			}
		}

		private List<GameAction> _actions;

		public override string ToString()
		{
			return string.Format("[Step: Id={0}, Type={2}, Title={1}, CircuitId={3}, Latitude={4}, Longitude={5}, Order={6}, InstructionToNextStep={7}, Description={8}, ThumbnailUrl={9}]", Id, Title, Type, CircuitId, Latitude, Longitude, Order, InstructionToNextStep, Description, ThumbnailUrl);
		}

		/// <summary>
		/// Adds the thumbnail first, then each action's resources in the cached action order. Null
		/// URLs are kept in the list.
		/// </summary>
		public IEnumerable<string> GetResources()
		{
			var list = new List<string>();

			list.Add(ThumbnailUrl);
			list.AddRange(Actions.SelectMany(action => action.GetResources()));

			return list;
		}

		/// <summary>
		/// Found by CircuitId on every read; the result is not cached.
		/// </summary>
		[Ignore]
		[IgnoreDataMember]
		public Circuit Circuit{ 
			get{ return Circuit.Find(CircuitId);} 
		}
	}
}
