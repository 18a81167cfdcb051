/*
 * Describes one repository document or folder as a data object, with nested types for its
 * properties, file content, sub-types and an upload batch pair. Only HasAttachments, IsFile,
 * IsFolder and IsNotCollectionMember compute anything. They read Type, Facets and Properties and
 * return false rather than throw when those are null. Every other member is a plain settable
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mitator.OutlookClient.Common.Constants;

namespace Mitator.OutlookClient.Common.DTO
{
	public class NuxeoRepoItem
	{
		public string[] Facets { get; set; }

		/// <summary>
		/// True only when Properties and its Attachments list both exist and the list has at least
		/// one entry; an empty list counts as no attachments.
		/// </summary>
		public bool HasAttachments => Properties != null && Properties.Attachments != null && Properties.Attachments.Any();

		/// <summary>
		/// &amp;&amp; binds tighter than ||, so an item is a file when Type matches TypeFile, or
		/// when it has Properties with FileContent set, whatever its Type.
		/// </summary>
		public bool IsFile => Type == GeneralConstants.TypeFile || Properties!=null && Properties.FileContent!=null;

		public bool IsFolder
		{
			get
			{
				// Either a Type match or a Folderish facet is enough. These checks don't look at
				// IsFile, so one item can report both.
				if (Type == GeneralConstants.TypeFolder ||
					Facets != null && Facets.Any() && Facets.Contains(FacetConstants.Folderish) )
				{
					return true;
				}
				return false;
			}
		}

		public bool IsNotCollectionMember
		{
			get
			{
				// Null or empty Facets yields false.
				if (Facets != null && Facets.Any() && Facets.Contains(FacetConstants.NotCollectionMember))
				{
					return true;
				}
				return false;
			}
		}

		public bool IsAttachment { get; set; }

		public bool IsTrashed { get; set; }

		public DateTime LastModified { get; set; }
		
		public string Title { get; set; }

		public string EntityType { get; set; }
		
		public string ParentRef { get; set; }

		public string Path { get; set; }

		public NuxeoPropertiesItem Properties { get; set; }

		public string Repository { get; set; }

		public string State { get; set; }

		public string Type { get; set; }

		public string Uid { get; set; }

		public bool IsCheckedOut { get; set; }

		public string[] Permission { get; set; }


		public bool IsFavorite { get; set; }

		public SubType[] SubTypes { get; set; }


		public class CreateAttachment
		{
			public string Uploadbatch { get; set; }

			public string UploadfileId { get; set; }
		}

		public class NuxeoFileContent
		{
			public string Data { get; set; }

			public string Digest { get; set; }

			public string DigestAlgorithm { get; set; }

			public string Encoding { get; set; }
	
			public string Length { get; set; }
	
			public string Mimetype { get; set; }
	
			public string Name { get; set; }

			public object[] AppLinks { get; set; }

			public WopiParameters Wopi { get; set; }
		}

		public class WopiParameters
		{
			public string EditUrl { get; set; }
		}

		public class NuxeoPropertiesItem
		{
			public DateTime Created { get; set; }

			public string Creator { get; set; }

			public string Coverage { get; set; }

			public string LastContributor { get; set; }

			public string[] Contributors { get; set; }

			public NuxeoFileContent FileContent { get; set; }

			public List<object> Attachments { get; set; }

			public int MajorVersion { get; set; }

			public int MinorVersion { get; set; }

			public string MailintegrationmessageId { get; set; }

			public DateTime? Modified { get; set; }

			public string Nature { get; set; }

			public string[] Subjects { get; set; }

			public string Title { get; set; }

			public string Description { get; set; }
		}

		public class SubType
		{
			public string Type { get; set; }

			public string[] Facets { get; set; }
		}
	}
}
