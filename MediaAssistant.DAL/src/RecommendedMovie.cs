/*
 * An Entity Framework entity, keyed by Id, that pairs a query title with a recommended movie
 * title. The recommended title may be null. Setters report changes through ReportPropertyChanging
 * and ReportPropertyChanged.
 */
using System;
using System.Runtime.Serialization;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Xml.Serialization;

namespace MediaAssistant.DAL
{
	[Serializable()]
	[DataContractAttribute(IsReference=true)]
	[EdmEntityTypeAttribute(NamespaceName="MediaAssistant.DAL", Name="RecommendedMovie")]
	public class RecommendedMovie : EntityObject
	{
		/// <summary>
		/// Create a new RecommendedMovie object.
		/// </summary>
		public static RecommendedMovie CreateRecommendedMovie(string id, string queryTitle)
		{
			// Sets only the two non-nullable values. RecommendedMovieTitle stays null.
			return new RecommendedMovie { Id=id, QueryTitle=queryTitle };
		}

		private string _Id;

		[DataMemberAttribute()]
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		public string Id
		{
			get
			{
				return _Id;
			}
			set
			{
				// The key raises change events only when it really changes. A null value is
				// rejected.
				if (_Id != value)
				{
					ReportPropertyChanging("Id");
					_Id = StructuralObject.SetValidValue(value, false);
					ReportPropertyChanged("Id");
				}
			}
		}
		private string _QueryTitle;

		[DataMemberAttribute()]
		[EdmScalarPropertyAttribute(IsNullable=false)]
		public string QueryTitle
		{
			get
			{
				return _QueryTitle;
			}
			set
			{
				// SetValidValue with false rejects a null title.
				ReportPropertyChanging("QueryTitle");
				_QueryTitle = StructuralObject.SetValidValue(value, false);
				ReportPropertyChanged("QueryTitle");
			}
		}
		private string _RecommendedMovieTitle;

		[DataMemberAttribute()]
		[EdmScalarPropertyAttribute(IsNullable=true)]
		public string RecommendedMovieTitle
		{
			get
			{
				return _RecommendedMovieTitle;
			}
			set
			{
				ReportPropertyChanging("RecommendedMovieTitle");
				// SetValidValue with true accepts null here.
				_RecommendedMovieTitle = StructuralObject.SetValidValue(value, true);
				ReportPropertyChanged("RecommendedMovieTitle");
			}
		}
	}
}
