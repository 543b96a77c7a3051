/*
 * An Entity Framework entity that holds one profile's state for one movie: watched, star, play
 * count, unread, recommendation, wish-list flag and last-played time. Its composite key is made of
 * ProfileId and MovieId. Every scalar setter wraps the field write between ReportPropertyChanging
 * and ReportPropertyChanged, so the change tracker and any listeners see the change. The Profile
 * and Movie navigation properties read and write the same relationship references that the
 * ...Reference properties expose. IsNewMovie and IsRecentlyPlayedMovie derive list membership from
 * Unread and LastPlayed.
 */
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;
using System.ComponentModel;

namespace MediaAssistant.DAL
{
	[Serializable]
	[DataContractAttribute(IsReference = true)]
	[EdmEntityTypeAttribute(NamespaceName = "MediaAssistant.DAL", Name = "ProfileMovie")]
	public class ProfileMovie : EntityObject
	{
		/// <summary>
		/// Sets every non-nullable scalar. LastPlayed stays null, so IsRecentlyPlayedMovie returns
		/// false until LastPlayed is set.
		/// </summary>
		public static ProfileMovie CreateProfileMovie(string profileId, string movieId, bool watched, Int64 star, Int64 playCount, bool unread, Int64 recommendation, bool isInWishList)
		{
			return new ProfileMovie
			       	{
			       		ProfileId = profileId,
			       		MovieId = movieId,
			       		Watched = watched,
			       		Star = star,
			       		PlayCount = playCount,
			       		Unread = unread,
			       		Recommendation = recommendation,
			       		IsInWishList = isInWishList
			       	};
		}

		/// <summary>
		/// This is one half of the composite key. Its partner is _MovieId.
		/// </summary>
		private string _ProfileId;

		[EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
		[DataMember()]
		public string ProfileId
		{
			get { return _ProfileId; }
			set
			{
				// Key setters raise change events only when the value really differs.
				// SetValidValue with false throws on null, because the key cannot be null.
				if (_ProfileId != value)
				{
					ReportPropertyChanging("ProfileId");
					_ProfileId = StructuralObject.SetValidValue(value, false);
					ReportPropertyChanged("ProfileId");
				}
			}
		}

		/// <summary>
		/// This is the other half of the composite key.
		/// </summary>
		private string _MovieId;

		[EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
		[DataMember()]
		public string MovieId
		{
			get { return _MovieId; }
			set
			{
				if (_MovieId != value)
				{
					ReportPropertyChanging("MovieId");
					_MovieId = StructuralObject.SetValidValue(value, false);
					ReportPropertyChanged("MovieId");
				}
			}
		}

		private bool _Watched;

		[DataMember()]
		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		public bool Watched
		{
			get { return _Watched; }
			set
			{
				// Non-key setters report every assignment, even when the value is the same.
				ReportPropertyChanging("Watched");
				_Watched = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("Watched");
			}
		}

		private Int64 _Star;

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		[DataMember()]
		public Int64 Star
		{
			get { return _Star; }
			set
			{
				ReportPropertyChanging("Star");
				_Star = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("Star");
			}
		}

		private Int64 _PlayCount;

		[DataMember()]
		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		public Int64 PlayCount
		{
			get { return _PlayCount; }
			set
			{
				ReportPropertyChanging("PlayCount");
				_PlayCount = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("PlayCount");
			}
		}

		private bool _Unread;

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		[DataMember()]
		public bool Unread
		{
			get { return _Unread; }
			set
			{
				ReportPropertyChanging("Unread");
				_Unread = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("Unread");
			}
		}

		private Int64 _Recommendation;

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		[DataMember()]
		public Int64 Recommendation
		{
			get { return _Recommendation; }
			set
			{
				ReportPropertyChanging("Recommendation");
				_Recommendation = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("Recommendation");
			}
		}

		private bool _IsInWishList;

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		[DataMember()]
		public bool IsInWishList
		{
			get { return _IsInWishList; }
			set
			{
				ReportPropertyChanging("IsInWishList");
				_IsInWishList = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("IsInWishList");
			}
		}

		/// <summary>
		/// A null value here means no play time has been recorded. IsRecentlyPlayedMovie treats
		/// that as not recent.
		/// </summary>
		private Nullable<DateTime> _LastPlayed;

		[DataMember()]
		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
		public Nullable<DateTime> LastPlayed
		{
			get { return _LastPlayed; }
			set
			{
				ReportPropertyChanging("LastPlayed");
				_LastPlayed = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("LastPlayed");
			}
		}

		/// <summary>
		/// XmlIgnore and SoapIgnore keep this property out of XML and SOAP serialization, while
		/// DataMember keeps it in the data contract.
		/// </summary>
		[XmlIgnore]
		[SoapIgnore]
		[EdmRelationshipNavigationPropertyAttribute("MediaAssistant.DAL", "FK_ProfileMovie_0", "Profile")]
		[DataMember()]
		public Profile Profile
		{
			get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Profile>("MediaAssistant.DAL.FK_ProfileMovie_0", "Profile").Value; }
			set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Profile>("MediaAssistant.DAL.FK_ProfileMovie_0", "Profile").Value = value; }
		}

		[DataMember()]
		[Browsable(false)]
		public EntityReference<Profile> ProfileReference
		{
			// Returns the live reference object for FK_ProfileMovie_0, which is the same object
			// that Profile reads its Value from.
			get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Profile>("MediaAssistant.DAL.FK_ProfileMovie_0", "Profile"); }
			set
			{
				// A null assignment is ignored and leaves the current reference in place.
				if (value != null)
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Profile>("MediaAssistant.DAL.FK_ProfileMovie_0", "Profile", value);
				}
			}
		}

		[XmlIgnore]
		[SoapIgnore]
		[EdmRelationshipNavigationPropertyAttribute("MediaAssistant.DAL", "FK_ProfileMovie_01", "Movie")]
		[DataMember()]
		public Movie Movie
		{
			// Follows the same pattern as Profile, but through the relationship
			// FK_ProfileMovie_01.
			get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Movie>("MediaAssistant.DAL.FK_ProfileMovie_01", "Movie").Value; }
			set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Movie>("MediaAssistant.DAL.FK_ProfileMovie_01", "Movie").Value = value; }
		}

		[Browsable(false)]
		[DataMember()]
		public EntityReference<Movie> MovieReference
		{
			get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Movie>("MediaAssistant.DAL.FK_ProfileMovie_01", "Movie"); }
			set
			{
				// As with ProfileReference, a null value leaves the reference unchanged.
				if (value != null)
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Movie>("MediaAssistant.DAL.FK_ProfileMovie_01", "Movie", value);
				}
			}
		}

		/// <summary>
		/// A movie counts as new only while its Unread flag is set.
		/// </summary>
		public bool IsNewMovie()
		{
			return Unread;
		}

		public bool IsRecentlyPlayedMovie()
		{
			// Uses local time. A play 29.5 days ago counts as recent, and one exactly 30 days ago
			// does not. A future date gives a negative span, so it counts as recent.
			return (LastPlayed != null) && ((DateTime.Now - LastPlayed.Value).TotalDays < 30);
		}
	}
}
