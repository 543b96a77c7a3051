namespace MediaAssistant.DAL
{
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="MediaAssistant.DAL", Name="ProfileMusic")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public class ProfileMusic : global::System.Data.Objects.DataClasses.EntityObject
    {
        private string _ProfileId;
        private string _MusicId;
        private decimal _Score;

        public bool IsPlayingFirstTime()
        {
            return Score <= 1;
        }
    
        /// <summary>
        /// Create a new ProfileMusic object.
        /// </summary>
        /// <param name="profileId">Initial value of the ProfileId property.</param>
        /// <param name="musicId">Initial value of the MusicId property.</param>
        /// <param name="score">Initial value of the Score property.</param>
        public static ProfileMusic CreateProfileMusic(string profileId, string musicId, decimal score)
        {
            return new ProfileMusic
            {
                ProfileId = profileId,
                MusicId = musicId,
                Score = score,
            };
        }
    
        /// <summary>
        /// Primitive property 'ProfileId' of type 'String'.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ProfileId
        {
            get
            {
                return _ProfileId;
            }
            set
            {
                if (_ProfileId != value)
                {
                    ReportPropertyChanging("ProfileId");
                    _ProfileId = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("ProfileId");
                }
            }
        }
        
        /// <summary>
        /// Primitive property 'MusicId' of type 'String'.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MusicId
        {
            get
            {
                return _MusicId;
            }
            set
            {
                if (_MusicId != value)
                {
                    ReportPropertyChanging("MusicId");
                    _MusicId = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                    ReportPropertyChanged("MusicId");
                }
            }
        }
        
        /// <summary>
        /// Primitive property 'Score' of type 'Decimal'.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Score
        {
            get
            {
                return _Score;
            }
            set
            {
                ReportPropertyChanging("Score");
                _Score = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Score");
            }
        }

        /// <summary>
        /// Navigation property 'Music'.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MediaAssistant.DAL", "FK_ProfileMusic_0", "Music")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::MediaAssistant.DAL.Music Music
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::MediaAssistant.DAL.Music>("MediaAssistant.DAL.FK_ProfileMusic_0", "Music").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::MediaAssistant.DAL.Music>("MediaAssistant.DAL.FK_ProfileMusic_0", "Music").Value = value;
            }
        }
        /// <summary>
        /// Entity reference behind the navigation property 'Music'.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<global::MediaAssistant.DAL.Music> MusicReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::MediaAssistant.DAL.Music>("MediaAssistant.DAL.FK_ProfileMusic_0", "Music");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::MediaAssistant.DAL.Music>("MediaAssistant.DAL.FK_ProfileMusic_0", "Music", value);
                }
            }
        }
        /// <summary>
        /// Navigation property 'Profile'.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("MediaAssistant.DAL", "FK_ProfileMusic_1", "Profile")]
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::MediaAssistant.DAL.Profile Profile
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::MediaAssistant.DAL.Profile>("MediaAssistant.DAL.FK_ProfileMusic_1", "Profile").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::MediaAssistant.DAL.Profile>("MediaAssistant.DAL.FK_ProfileMusic_1", "Profile").Value = value;
            }
        }
        /// <summary>
        /// Entity reference behind the navigation property 'Profile'.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<global::MediaAssistant.DAL.Profile> ProfileReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::MediaAssistant.DAL.Profile>("MediaAssistant.DAL.FK_ProfileMusic_1", "Profile");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::MediaAssistant.DAL.Profile>("MediaAssistant.DAL.FK_ProfileMusic_1", "Profile", value);
                }
            }
        }
    }

    #endregion

}
