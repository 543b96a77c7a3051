/*
 * Maps an alternative location record for a movie as an Entity Framework entity, with string key
 * Id, MovieId, Location and an optional Size. Each scalar setter wraps the write between
 * ReportPropertyChanging and ReportPropertyChanged so the object context records the change, and
 * it checks the value through SetValidValue. Movie and MovieReference read the same relationship
 * and role, so setting either one changes what the other returns.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace MediaAssistant.DAL
{
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "MediaAssistant.DAL", Name = "AlternativeLocation")]
    public class AlternativeLocation : EntityObject
    {
        private string _Id;
        private string _MovieId;
        private string _Location;
        private decimal? _Size;

        /// <summary>
        /// Sets only the three non-nullable values, so Size starts as null.
        /// </summary>
        public static AlternativeLocation CreateAlternativeLocation(string id, string movieId, string location)
        {
            return new AlternativeLocation { Id = id, MovieId = movieId, Location = location };
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public string Id
        {
            get { return _Id; }
            set
            {
                // Only the key setter skips equal values, so it raises no change notifications for
                // them; the other setters report every assignment.
                if (_Id != value)
                {
                    ReportPropertyChanging("Id");
                    // Passing false marks the value as non-nullable, so a null Id is rejected.
                    _Id = StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("Id");
                }
            }
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string MovieId
        {
            get { return _MovieId; }
            set
            {
                ReportPropertyChanging("MovieId");
                _MovieId = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("MovieId");
            }
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        public string Location
        {
            get { return _Location; }
            set
            {
                ReportPropertyChanging("Location");
                _Location = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Location");
            }
        }

        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        public decimal? Size
        {
            get { return _Size; }
            set
            {
                ReportPropertyChanging("Size");
                // The nullable overload accepts null, matching IsNullable = true.
                _Size = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Size");
            }
        }

        [DataMember]
        [XmlIgnore]
        [SoapIgnore]
        [EdmRelationshipNavigationProperty("MediaAssistant.DAL", "FK_AlternativeLocation_0", "Movie")]
        public Movie Movie
        {
            get
            {
                // Value is null while no Movie is related or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Movie>("MediaAssistant.DAL.FK_AlternativeLocation_0", "Movie").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Movie>("MediaAssistant.DAL.FK_AlternativeLocation_0", "Movie").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<Movie> MovieReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Movie>("MediaAssistant.DAL.FK_AlternativeLocation_0", "Movie");
            }
            set
            {
                // A null assignment is ignored and the existing reference is kept.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Movie>("MediaAssistant.DAL.FK_AlternativeLocation_0", "Movie", value);
                }
            }
        }
    }
}
