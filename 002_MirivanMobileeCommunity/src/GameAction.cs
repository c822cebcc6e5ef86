/*
 * Stores one game action attached to a step in the gameactions table, keeping its type-specific
 * content as raw text in Data. Each typed property, such as QuizData or SoundData, parses Data
 * only when ActionType matches. It yields null otherwise, or when parsing fails, so callers must
 * check for null. GetResources gathers the URLs an action needs from those parsed views. Answer
 * records the player's result and saves it.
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
	[Table("gameactions")]
	[DataContract]
	public class GameAction : ActiveRecord.Mobile.ActiveModel<GameAction>
	{
		[PrimaryKey]
		[DataMember(Name = "id")]
		public string Id { get; set; }

		[DataMember(Name = "type")]
		public GameActionType ActionType{ get; set; }

		[DataMember(Name = "name")]
		public string Name{ get; set; }

		/// <summary>
		/// This is the raw payload, and its format depends on ActionType: JSON for most types, but
		/// a bare URI string for Video. The typed properties below parse it again on every read.
		/// </summary>
		[DataMember(Name = "data")]
		public string Data{ get; set; }

		[DataMember(Name = "step_id")]
		public string StepId{ get; set; }

		[DataMember(Name = "totem_id")]
		public int? TotemId{ get; set; }

		[DataMember(Name = "item_id")]
		public string ItemId{ get; set; }

		[DataMember(Name = "conclusion")]
		public string Conclusion{ get; set; }

		[DataMember(Name = "question")]
		public string Question{ get; set; }

		[DataMember(Name = "category")]
		public string Category{ get; set; }

		[DataMember(Name = "description")]
		public string Description{ get; set; }

		[DataMember(Name = "score")]
		public int? Score{ get; set; }

		[DataMember(Name = "picture_url")]
		public string PictureUrl{ get; set; }

		[DataMember(Name = "conclusion_picture_url")]
		public string ConclusionPictureUrl { get; set; }

		[DataMember(Name = "encyclopedia_folder_id")]
		public int? EncyclopediaFolderId { get; set; }

		[DataMember(Name = "featured")]
		public bool Featured { get; set; }

		[DataMember(Name = "order")]
		public int Order{ get; set; } = 0;

		/// <summary>
		/// Seen and AnsweredCorrectly are local-only state: they are stored as columns but are
		/// never read from JSON.
		/// </summary>
		[IgnoreDataMember]
		public bool Seen{ get; set; } = false;

		[DataMember(Name = "rotate_portrait")]
		public bool RotatePortrait { get; set; }

		[DataMember(Name = "rotate_landscape")]
		public bool RotateLandscape { get; set; }

		/// <summary>
		/// Ignore keeps the list out of the table; GaleryAsStirng holds it as JSON text instead.
		/// </summary>
		[Ignore]
		[DataMember(Name = "galery")]
		public List<string> Galery { get; set; }

		/// <summary>
		/// The getter writes the list as JSON, turning a null list into "null", and the setter
		/// reads that text back.
		/// </summary>
		[IgnoreDataMember]
		public string GaleryAsStirng { 
			get{ return Newtonsoft.Json.JsonConvert.SerializeObject(Galery); } 
			set {Galery = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(value); }
		}

		/// <summary>
		/// Turns each stored URL into a web image, or returns an empty list when Galery is null. A
		/// string that is not an absolute URI makes new Uri throw.
		/// </summary>
		public List<CVImage> GetGalery()
		{
			return Galery == null ? 
				new List<CVImage>() : 
				Galery.Select(s => CVImage.FromWeb(new Uri(s))).ToList();
		}

		[IgnoreDataMember]
		public bool AnsweredCorrectly { get; set; }

		public override string ToString()
		{
			return string.Format("[GameAction: Id={0}, Type={1}, Name={2}, Data={3}, StepId={4}, Conclusion={5}, Question={6}, Category={7}, Description={8}, Score={9}, PictureUrl={10}, Seen={11}, Order={12}]", Id, ActionType, Name, Data, StepId, Conclusion, Question, Category, Description, Score, PictureUrl, Seen, Order);
		}

		/// <summary>
		/// Deletes every action whose ItemId is null and returns the result of DeleteWhere.
		/// </summary>
		public static int DeleteWhereNotLinkedToItem()
		{
			return DeleteWhere(a => a.ItemId == null);
		}

		/// <summary>
		/// The list always starts with PictureUrl, even when it is null. It then adds the media
		/// URLs for Video, Sound and Gallery actions. If a typed view is null, for instance because
		/// Data does not parse, the member access throws. The catch then keeps whatever was added
		/// so far, and that list is returned instead of the exception.
		/// </summary>
		public IEnumerable<string> GetResources()
		{
			var list = new List<string>();

			try
			{
				list.Add(PictureUrl);
				switch (ActionType)
				{
				case GameActionType.Video:
					list.Add(VideoData.VideoUri.AbsoluteUri);
					break;
				case GameActionType.Sound:
					list.Add(SoundData.PictureUri.AbsoluteUri);
					list.Add(SoundData.SoundUri.AbsoluteUri);
					break;
				case GameActionType.Gallery:
					list.AddRange(GalleryData.PicturesUrls);
					break;
				default:
					break;
				}
			}
			catch (Exception ex)
			{
			}
			return list;
		}

		#region Database Properties

		/// <summary>
		/// Looked up with Find on every read; unlike Step.Actions, it is not cached.
		/// </summary>
		[Ignore]
		[IgnoreDataMember]
		public Step Step{ 
			get{ return Step.Find (StepId); } 
		}

		/// <summary>
		/// Parses the aggregator payload from Data as JSON. A parse failure is logged at debug
		/// level and gives null, just as a mismatched ActionType does.
		/// </summary>
		[IgnoreDataMember]
		public ActionAggregatorData AggregatorData{ 
			get{ 
				ActionAggregatorData data = null; 
				if (ActionType == GameActionType.Aggregator && Data != null) {
					try {
						data = Newtonsoft.Json.JsonConvert.DeserializeObject<ActionAggregatorData> (Data);
					} catch (Exception ex) {
						CVLog.Debug (ex);
					}
				}
				return data; 
			} 
		}

		/// <summary>
		/// Uses ActionQuizData.FromJson rather than the plain deserializer. A failure is logged and
		/// yields null.
		/// </summary>
		[IgnoreDataMember]
		public ActionQuizData QuizData
		{
			get
			{
				ActionQuizData quizData = null;
				if (ActionType == GameActionType.Quiz && Data != null)
				{
					try
					{
						quizData = ActionQuizData.FromJson(Data);
					}
					catch (Exception ex)
					{
						CVLog.Debug(ex);
					}
				}
				return quizData;
			}
		}

		[IgnoreDataMember]
		public ActionGalleryData GalleryData{ 
			get{ 
				ActionGalleryData gallery = null; 
				if (ActionType == GameActionType.Gallery && Data != null) {
					try {
						gallery = Newtonsoft.Json.JsonConvert.DeserializeObject<ActionGalleryData> (Data);
					} catch (Exception ex) {
						CVLog.Debug (ex);
					}
				}
				return gallery; 
			} 
		}

		/// <summary>
		/// Here Data is a bare URI string, not JSON. A malformed or relative string makes new Uri
		/// throw, which is logged and yields null.
		/// </summary>
		[IgnoreDataMember]
		public ActionVideoData VideoData{ 
			get{ 
				ActionVideoData video = null; 
				if (ActionType == GameActionType.Video && Data != null) {
					try {
						video = new ActionVideoData () {VideoUri = new Uri (Data)};
					} catch (Exception ex) {
						CVLog.Debug (ex);
						video = null;
					}
				}
				return video; 
			} 
		}

		/// <summary>
		/// The sound payload carries both a picture URI and a sound URI, and GetResources reads
		/// both of them.
		/// </summary>
		[IgnoreDataMember]
		public ActionSoundData SoundData{ 
			get{ 
				ActionSoundData sound = null; 
				if (ActionType == GameActionType.Sound && Data != null) {
					try {
						sound = Newtonsoft.Json.JsonConvert.DeserializeObject<ActionSoundData> (Data);
					} catch (Exception ex) {
						CVLog.Debug (ex);
					}
				}
				return sound; 
			} 
		}

		[IgnoreDataMember]
		public ActionEventData EventData{ 
			get{ 
				ActionEventData data = null; 
				if (ActionType == GameActionType.Event && Data != null) {
					try {
						data = Newtonsoft.Json.JsonConvert.DeserializeObject<ActionEventData> (Data);
					} catch (Exception ex) {
						CVLog.Debug (ex);
					}
				}
				return data; 
			} 
		}

		[IgnoreDataMember]
		public ActionSimpleQuestionData SimpleQuestionData{ 
			get{ 
				ActionSimpleQuestionData data = null; 
				if (ActionType == GameActionType.SimpleQuestion && Data != null) {
					try {
						data = Newtonsoft.Json.JsonConvert.DeserializeObject<ActionSimpleQuestionData> (Data);
					} catch (Exception ex) {
						CVLog.Debug (ex);
					}
				}
				return data; 
			} 
		}

		[IgnoreDataMember]
		public ActionTagData TagData{ 
			get{ 
				ActionTagData data = null; 
				if (ActionType == GameActionType.TagQuestion && Data != null) {
					try {
						data = Newtonsoft.Json.JsonConvert.DeserializeObject<ActionTagData> (Data);
					} catch (Exception ex) {
						CVLog.Debug (ex);
					}
				}
				return data; 
			} 
		}

		[IgnoreDataMember]
		public ActionGelocationData GeolocationData{ 
			get{ 
				ActionGelocationData data = null; 
				if (ActionType == GameActionType.GeolocationQuestion && Data != null) {
					try {
						data = Newtonsoft.Json.JsonConvert.DeserializeObject<ActionGelocationData> (Data);
					} catch (Exception ex) {
						CVLog.Debug (ex);
					}
				}
				return data; 
			} 
		}

		[IgnoreDataMember]
		public ActionChronoGameData ChronoGameData{ 
			get{ 
				ActionChronoGameData data = null;
				if (ActionType == GameActionType.ChronoGame && Data != null)
				{
					try
					{
						data = Newtonsoft.Json.JsonConvert.DeserializeObject<ActionChronoGameData>(Data);
					}
					catch (Exception ex)
					{
						CVLog.Debug(ex);
					}
				}
				return data; 
			} 
		} 

		/// <summary>
		/// Sets the flag and stores it at once with Save. The value lives only in the local table
		/// because it is excluded from JSON.
		/// </summary>
		public void Answer(bool correctly)
		{
			AnsweredCorrectly = correctly;
			Save();
		}

		#endregion
	}
}
