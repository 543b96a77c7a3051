using System.Data.Metadata.Edm;
using System.Data.Objects.DataClasses;
using MediaAssistant.DAL;

// The assembly-level EDM attributes the entity designer writes, by which EF maps the EntityObject
// classes to MediaAssistantSqliteDb.csdl.
[assembly: EdmSchema]
[assembly: EdmRelationship("MediaAssistant.DAL", "FK_AlternativeLocation_0", "Movie", RelationshipMultiplicity.One, typeof(Movie), "AlternativeLocation", RelationshipMultiplicity.Many, typeof(AlternativeLocation), true)]
[assembly: EdmRelationship("MediaAssistant.DAL", "FK_ProfileMovie_0", "Profile", RelationshipMultiplicity.One, typeof(Profile), "ProfileMovie", RelationshipMultiplicity.Many, typeof(ProfileMovie), true)]
[assembly: EdmRelationship("MediaAssistant.DAL", "FK_ProfileMovie_01", "Movie", RelationshipMultiplicity.One, typeof(Movie), "ProfileMovie", RelationshipMultiplicity.Many, typeof(ProfileMovie), true)]
[assembly: EdmRelationship("MediaAssistant.DAL", "FK_ProfileMusic_0", "Music", RelationshipMultiplicity.One, typeof(Music), "ProfileMusic", RelationshipMultiplicity.Many, typeof(ProfileMusic), true)]
[assembly: EdmRelationship("MediaAssistant.DAL", "FK_ProfileMusic_1", "Profile", RelationshipMultiplicity.One, typeof(Profile), "ProfileMusic", RelationshipMultiplicity.Many, typeof(ProfileMusic), true)]
[assembly: EdmRelationship("MediaAssistant.DAL", "LibraryMovie", "LibraryItem", RelationshipMultiplicity.Many, typeof(LibraryItem), "Movie", RelationshipMultiplicity.Many, typeof(Movie))]
[assembly: EdmRelationship("MediaAssistant.DAL", "LibraryMusic", "LibraryItem", RelationshipMultiplicity.Many, typeof(LibraryItem), "Music", RelationshipMultiplicity.Many, typeof(Music))]
[assembly: EdmRelationship("MediaAssistant.DAL", "ParentChild", "LibraryItem", RelationshipMultiplicity.Many, typeof(LibraryItem), "LibraryItem1", RelationshipMultiplicity.Many, typeof(LibraryItem))]
