/*
 * An Entity Framework entity that records a folder, keyed by its full path. It holds flags for
 * watching, scanned state, whether the user added the folder and whether it is a system folder,
 * plus an optional time of the last scan. Each setter reports the change to the change tracker.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

namespace MediaAssistant.DAL
{
	[Serializable]
	[DataContractAttribute(IsReference = true)]
	[EdmEntityTypeAttribute(NamespaceName = "MediaAssistant.DAL", Name = "ScannedDirectory")]
	public class ScannedDirectory : EntityObject
	{
		/// <summary>
		/// Sets every non-nullable value. LastScanned stays null.
		/// </summary>
		public static ScannedDirectory CreateScannedDirectory(string fullPath, bool keepEye, bool isScanned, bool isAddedByUser, bool isSystemFolder)
		{
			return new ScannedDirectory
			       	{
			       		FullPath = fullPath,
			       		KeepEye = keepEye,
			       		IsScanned = isScanned,
			       		IsAddedByUser = isAddedByUser,
			       		IsSystemFolder = isSystemFolder
			       	};
		}

		/// <summary>
		/// FullPath is the entity key, so two records cannot share one path.
		/// </summary>
		private string _FullPath;

		[EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
		[DataMember()]
		public string FullPath
		{
			get { return _FullPath; }
			set
			{
				// The key raises events only when it really changes. SetValidValue with false
				// throws on a null path.
				if (_FullPath != value)
				{
					ReportPropertyChanging("FullPath");
					_FullPath = StructuralObject.SetValidValue(value, false);
					ReportPropertyChanged("FullPath");
				}
			}
		}

		private bool _KeepEye;

		[DataMember()]
		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		public bool KeepEye
		{
			get { return _KeepEye; }
			set
			{
				// Non-key setters report every assignment, including when the value is the same.
				ReportPropertyChanging("KeepEye");
				_KeepEye = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("KeepEye");
			}
		}

		private bool _IsScanned;

		[DataMember()]
		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		public bool IsScanned
		{
			get { return _IsScanned; }
			set
			{
				ReportPropertyChanging("IsScanned");
				_IsScanned = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("IsScanned");
			}
		}

		/// <summary>
		/// Null means no scan time has been recorded yet.
		/// </summary>
		private Nullable<DateTime> _LastScanned;

		[DataMember()]
		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
		public Nullable<DateTime> LastScanned
		{
			get { return _LastScanned; }
			set
			{
				ReportPropertyChanging("LastScanned");
				_LastScanned = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("LastScanned");
			}
		}

		private bool _IsAddedByUser;

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		[DataMember()]
		public bool IsAddedByUser
		{
			get { return _IsAddedByUser; }
			set
			{
				ReportPropertyChanging("IsAddedByUser");
				_IsAddedByUser = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("IsAddedByUser");
			}
		}

		private bool _IsSystemFolder;

		[EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
		[DataMember()]
		public bool IsSystemFolder
		{
			get { return _IsSystemFolder; }
			set
			{
				ReportPropertyChanging("IsSystemFolder");
				_IsSystemFolder = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("IsSystemFolder");
			}
		}
	}
}
