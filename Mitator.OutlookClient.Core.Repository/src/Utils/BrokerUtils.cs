/*
 * Builds RestSharp requests and JSON operation payloads for a document repository service, and
 * maps its JSON responses into NuxeoRepoItem objects. Request builders take repository items,
 * paging and sort parameters and turn them into query parameters, headers or OperationJsonRequest
 * bodies, using named string constants of the class. Response mappers walk from
 * DocumentJsonResponse down through properties, file content, attachments, WOPI data and subtypes.
 * Where a part is missing they put in empty arrays, zero, false or null. Attachment updates merge
 * an item's existing attachments with newly uploaded ones. Most bodies are serialized with null
 * members dropped, so unset fields are not sent.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Mitator.OutlookClient.Common.DTO;
using Mitator.OutlookClient.Common.Enum;
using Mitator.OutlookClient.Common.Exceptions;
using Mitator.OutlookClient.Common.Extensions;
using Mitator.OutlookClient.Core.Repository.DTO.Requests;
using Mitator.OutlookClient.Core.Repository.DTO.Responses;
using DocumentJsonRequest = Mitator.OutlookClient.Core.Repository.DTO.Requests.DocumentJsonRequest;
using OperationJsonRequest = Mitator.OutlookClient.Core.Repository.DTO.Requests.OperationJsonRequest;
using PropertiesJsonRequest = Mitator.OutlookClient.Core.Repository.DTO.Requests.PropertiesJsonRequest;

namespace Mitator.OutlookClient.Core.Repository.Utils
{
    public static partial class BrokerUtils
    {
        #region Internal Methods
        /// <summary>
        /// Collapses a nullable date to a plain one: null becomes default(DateTime), which is
        /// 0001-01-01 00:00 with unspecified kind, so callers cannot tell a missing date from that
        /// minimum value.
        /// </summary>
        internal static DateTime GetDateTimeFromNullableDateTime(DateTime? date)
        {
            return date != null ? (DateTime)date : new DateTime();
        }

        /// <summary>
        /// Builds the attachment list to send when updating an item. The item's existing file
        /// attachments come first, re-sent with their file data, then one entry per newly uploaded
        /// file pointing at its upload batch and file id. Example: two existing NuxeoFileContent
        /// attachments plus one new upload give an array of three, in that order.
        /// </summary>
        internal static AttachmentsJsonRequest[] MapCreateAttachmentsToAttachmentsJsonRequest(
            NuxeoRepoItem item,
            List<NuxeoRepoItem.CreateAttachment> attachments)
        {
            var attachmentsJson = new List<AttachmentsJsonRequest>();

            //add preexisting attachments
            if (item != null && item.Properties != null && item.Properties.Attachments.Any())
            {
                foreach (var attachment in item.Properties.Attachments)
                {
                    // Only entries that are NuxeoFileContent are carried over; anything else in
                    // the untyped attachments list is skipped without notice.
                    if (attachment is NuxeoRepoItem.NuxeoFileContent fileContent)
                    {
                        // Existing content is re-sent in full (app links, data, digest, encoding,
                        // length, mimetype, name) through the update variant of the file content
                        // request.
                        var attachmentToAdd = new AttachmentsJsonRequest()
                        {
                            Attachment = new FileContentJsonRequestForUpdate()
                            {
                                AppLinks = fileContent.AppLinks,
                                Data = fileContent.Data,
                                Digest = fileContent.Digest,
                                DigestAlgorithm = fileContent.DigestAlgorithm,
                                Encoding = fileContent.Encoding,
                                Length = fileContent.Length,
                                Mimetype = fileContent.Mimetype,
                                Name = fileContent.Name
                            }
                        };

                        attachmentsJson.Add(attachmentToAdd);
                    }
                }
            }

            //add created attachments
            var createdAttachments = attachments.Select(
                x => new AttachmentsJsonRequest()
                {
                    Attachment = new FileContentJsonRequest()
                    {
                        UploadBatch = x.Uploadbatch, UploadFileId = x.UploadfileId
                    }
                }).ToList();

            // Appending after the existing entries keeps preexisting attachments at the front of
            // the array.
            attachmentsJson.AddRange(createdAttachments);
            return attachmentsJson.ToArray();
        }

        #endregion

        /// <summary>
        /// Maps a UI sort column to the JSON field name the service expects. SortColumn must match
        /// a public property name of PropertiesJsonResponse exactly, case included, and that
        /// property's JsonProperty name becomes the sort query value.
        /// </summary>
        public static void AddSortParametersToRequest(SortParameters sortParameters, RestRequest request)
        {
            if (sortParameters == null)
            {
                return;
            }

            // When no property matches, or the property has no JsonProperty attribute, the method
            // returns without adding any sort parameters, so the request keeps the server's
            // default order.
            var propertyInfo = typeof(PropertiesJsonResponse).GetProperty(sortParameters.SortColumn);

            if (propertyInfo == null)
            {
                return;
            }

            if (propertyInfo.GetCustomAttribute(typeof(JsonPropertyAttribute)) is JsonPropertyAttribute attribute)
            {
                // The JSON name, not the C# property name, is sent as the sort column.
                request.AddQueryParameter(Utils.sortColumn, attribute.PropertyName);

                // Any order other than Ascending, SortOrder.None included, is sent as descending.
                if (sortParameters.SortOrder == System.Windows.Forms.SortOrder.Ascending)
                {
                    request.AddQueryParameter(Utils.sortOrder, Utils.ascending);
                }
                else
                {
                    request.AddQueryParameter(Utils.sortOrder, Utils.descending);
                }
            }
        }

        /// <summary>
        /// The favorites operation takes only the document uid as input; no parameters are set.
        /// </summary>
        public static OperationJsonRequest BuildJsonForAddRemoveFavorites(NuxeoRepoItem item)
        {
            return new OperationJsonRequest()
            {
                Input = item.Uid
            };
        }

        /// <summary>
        /// Input addresses the document by its path behind the documentByPath prefix. The increment
        /// enum is sent as its description text, not its numeric value.
        /// </summary>
        public static OperationJsonRequest BuildJsonForCreateNewVersion(NuxeoRepoItem item, IncrementVersion increment)
        {
            return new OperationJsonRequest()
            {
                Input = documentByPath + item.Path,
                Params = new DTO.Requests.Params()
                {
                    Increment = increment.GetDescription()
                }
            };
        }

        /// <summary>
        /// Item uids are copied in list order; an empty list yields an empty Items array.
        /// </summary>
        public static OperationArrayJsonRequest BuildJsonForDocumentGetBulkBlob(List<NuxeoRepoItem> items)
        {
            return new OperationArrayJsonRequest()
            {
                Items = items.Select(item => item.Uid).ToArray()
            };
        }

        /// <summary>
        /// Sends the document uid as input, with the document's own type and the given language as
        /// parameters.
        /// </summary>
        public static OperationJsonRequest BuildJsonForFetchMetadata(NuxeoRepoItem item, string lang)
        {
            return new OperationJsonRequest()
            {
                Input = item.Uid,
                Params = new DTO.Requests.Params()
                {
                    DocType = item.Type,
                    Lang = lang
                }
            };
        }

        /// <summary>
        /// The new folder's name goes in the operation context under the nameToCreate key, while
        /// Input is the path of the folder that will contain it.
        /// </summary>
        public static OperationJsonRequest BuildJsonForFileManagerCreateFolder(string folderName,
            NuxeoRepoItem targetContext)
        {
            JObject context = new JObject
            {
                {nameToCreate, folderName}
            };

            return new OperationJsonRequest()
            {
                Input = targetContext.Path,
                Context = context
            };
        }

        /// <summary>
        /// Only the context is set. Input stays null and is dropped when serialized by
        /// SerializeWithoutNullProperties, so the target location comes only from the parentPath
        /// entry.
        /// </summary>
        public static OperationJsonRequest BuildJsonForFileManagerImport(NuxeoRepoItem targetContext)
        {
            JObject context = new JObject
            {
                {parentPath, targetContext.Path}
            };

            return new OperationJsonRequest()
            {
                Context = context
            };
        }

        /// <summary>
        /// Joins all item uids into one docs string behind a single leading placeholder prefix, and
        /// sets the target parameter to the destination's uid.
        /// </summary>
        public static OperationArrayJsonRequestRelocate BuildJsonForRelocate(RelocateParameters relocateParameters,
            NuxeoRepoItem target)
        {
            var relocateParams = new OperationArrayJsonRequestRelocate()
            {
                Params = new ParamsRelocate()
            };

            // The prefix is written once, before the first uid, not once per uid.
            StringBuilder sb = new StringBuilder(documentByIdPlaceholder);

            for (int i = 0; i < relocateParameters.Items.Count; i++)
            {
                // Each uid is followed by the separator, which leaves one extra separator at the
                // end.
                sb.Append(relocateParameters.Items[i].Uid).Append(separator);
            }

            string tmp = sb.ToString();
            // Cutting from the last separator removes that trailing one. Example with uids A and
            // B: prefix+A+sep+B+sep becomes prefix+A+sep+B.
            string uids = tmp.Remove(tmp.LastIndexOf(separator));

            relocateParams.Docs = uids;
            relocateParams.Params.Target = target.Uid;

            return relocateParams;
        }

        /// <summary>
        /// Builds a multipart POST that uploads one local file into targetContext. The JSON context
        /// names the parent path, the file is attached as an octet stream, and headers allow batch
        /// and folder uploads.
        /// </summary>
        public static RestRequest BuildRequestForFileManagerImport(NuxeoRepoItem targetContext, string file, bool extractAttachments)
        {
            RestRequest request = new RestRequest(fileManagerImport, Method.POST);

            var jsonRequest = BuildJsonForFileManagerImport(targetContext);

            request.AddJsonBody(SerializeWithoutNullProperties(jsonRequest));

            // The part is named after the file name alone, without directories, and its content
            // comes from the full path.
            request.AddFile(Path.GetFileName(file), file, octetStreamContentType);
            request.AddHeader(xAllowBatchUpload, xAllowBatchUploadValue);
            request.AddHeader(xAllowFolderUpload, xAllowFolderUploadValue);
            // bool.ToString gives "True" or "False", and that text is the header value sent.
            request.AddHeader(extractAttachmentsFromEmails, extractAttachments.ToString());

            return request;
        }

        /// <summary>
        /// Deserializes a children listing, finds the entry whose uid equals uId and returns that
        /// entry's breadcrumb entries mapped to items, in the order the response lists them.
        /// </summary>
        public static NuxeoRepoItem[] GetBreadcrumbFromJsonResponse(string json, string uId)
        {
            var currentDocument = JsonConvert.DeserializeObject<ChildrenJsonResponse>(json).Entries.Where(entry => entry.Uid == uId).ToArray();

            // Exactly one match is required. Zero matches, for example a uid not on the returned
            // page, or several matches throw RangeException carrying the match count.
            if (currentDocument.Length == 1)
            {
                return currentDocument[0].ContextParameters.Breadcrumb.Entries
                    .Select(item => MapDocumentJsonResponseToNuxeoRepoItem(item)).ToArray();
            }

            throw new RangeException(string.Format(Strings.ERROR_MESSAGE_NUM_IT_ENTRIES, currentDocument.Length));
        }

        /// <summary>
        /// Builds a GET for a folder's children, with the document enricher and context parameters
        /// headers. Paging and sorting are added only when supplied, so null arguments leave the
        /// server defaults.
        /// </summary>
        public static RestRequest GetChildrenRequest(string uId, PagingParameters pagingParameters,
            SortParameters sortParameters)
        {
            RestRequest request = new RestRequest(childrenRequest);

            request.AddQueryParameter(idParameter, uId);
            request.AddHeader(contentType, jsonContentType);
            request.AddHeader(enricher, documentEnricher);
            request.AddHeader(contextParameters, Utils.contextParameters);

            if (pagingParameters != null)
            {
                // Offset and page size are sent as decimal strings taken from the caller's paging
                // state.
                request.AddQueryParameter(pageOffset, pagingParameters.CurrentPageOffset.ToString());
                request.AddQueryParameter(pageSize, pagingParameters.PageSize.ToString());
            }

            //add sorting parameters
            if (sortParameters != null)
            {
                AddSortParametersToRequest(sortParameters, request);
            }

            return request;
        }

        /// <summary>
        /// Same shape as GetChildrenRequest, but it targets the favorites endpoint and asks for the
        /// favorites enricher.
        /// </summary>
        public static RestRequest GetFavoritesRequest(string uId, PagingParameters pagingParameters,
            SortParameters sortParameters)
        {
            RestRequest request = new RestRequest(favoritesRequest);

            request.AddQueryParameter(idParameter, uId);
            request.AddHeader(contentType, jsonContentType);
            request.AddHeader(enricher, enricherFavorites);
            request.AddHeader(contextParameters, Utils.contextParameters);

            if (pagingParameters != null)
            {
                request.AddQueryParameter(pageOffset, pagingParameters.CurrentPageOffset.ToString());
                request.AddQueryParameter(pageSize, pagingParameters.PageSize.ToString());
            }

            //add sorting parameters
            if (sortParameters != null)
            {
                AddSortParametersToRequest(sortParameters, request);
            }

            return request;
        }

        /// <summary>
        /// Joins the filters' descriptions, each followed by the separator. TrimEnd then strips
        /// trailing comma characters from the result. An empty list yields an empty string.
        /// </summary>
        public static string GetQuickFilterString(List<DefaultSearchFilter> filters)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (var item in filters)
            {
                stringBuilder.Append(item.GetDescription() + separator);
            }

            return stringBuilder.ToString().TrimEnd(',');
        }

        /// <summary>
        /// Calls the query endpoint with the rootDocument value as its query parameter.
        /// </summary>
        public static RestRequest GetRootRequest()
        {
            RestRequest request = new RestRequest(rootRequest);

            request.AddQueryParameter(queryParameter, rootDocument);

            return request;
        }

        /// <summary>
        /// Reuses the query endpoint of GetRootRequest and fills versionsByIdQuery with the uid.
        /// The caller cannot pass sort parameters: sorting is fixed to dcCreated, descending.
        /// </summary>
        public static RestRequest GetVersionsRequest(string uId, PagingParameters pagingParameters)
        {
            RestRequest request = new RestRequest(rootRequest);

            request.AddHeader(enricher, enricherVersions);
            request.AddHeader(contextParameters, Utils.contextParameters);

            if (pagingParameters != null)
            {
                request.AddQueryParameter(pageOffset, pagingParameters.CurrentPageOffset.ToString());
                request.AddQueryParameter(pageSize, pagingParameters.PageSize.ToString());
            }

            var version = String.Format(versionsByIdQuery, uId);

            request.AddQueryParameter(Utils.sortColumn, dcCreated);
            request.AddQueryParameter(Utils.sortOrder, descending);
            request.AddQueryParameter(queryParameter, version);

            return request;
        }

        /// <summary>
        /// Null input yields an empty list, not null. Each attachment's file content goes through
        /// MapFilecontent, so an entry whose Attachment is null becomes a null element.
        /// </summary>
        public static List<object> MapAttachmentsResponseJsonToNuxeoAttachment(
            AttachmentsJsonResponse[] attachments)
        {
            if (attachments == null)
            {
                return new List<object>();
            }

            return attachments.Select(item => MapFilecontent(item.Attachment)).ToList<object>();
        }

        /// <summary>
        /// The document name is used both as the name and as the title property.
        /// </summary>
        public static DocumentJsonRequest MapCreateDocumentToDocumentJsonRequest(string documentname, string type)
        {
            return new DocumentJsonRequest()
            {
                EntityType = kDocument,
                Name = documentname,
                Type = type,
                Properties = new PropertiesJsonRequest()
                {
                    Title = documentname
                }
            };
        }

        /// <summary>
        /// Prefixes each uid with documentByPath, keeping list order. The payload is serialized
        /// with default settings, so null members are written out, unlike the bodies built with
        /// SerializeWithoutNullProperties.
        /// </summary>
        public static string MapDeleteItemsToJson(List<NuxeoRepoItem> items)
        {
            int i = 0;

            string[] docs = new string[items.Count];

            foreach (var item in items)
            {
                docs[i] = new StringBuilder(documentByPath).Append(item.Uid).ToString();
                i++;
            }

            var payload = new OperationArrayJsonRequest()
            {
                Items = docs
            };

            return JsonConvert.SerializeObject(payload);
        }

        /// <summary>
        /// Copies a document response into an item and fills in missing parts. Absent Properties
        /// gives null Properties, missing version numbers give 0, missing permissions or subtypes
        /// give empty arrays, and a missing favorites block gives false. LastModified is converted
        /// to local time, and Created goes through GetDateTimeFromNullableDateTime.
        /// </summary>
        public static NuxeoRepoItem MapDocumentJsonResponseToNuxeoRepoItem(
            DocumentJsonResponse documentJsonObject)
        {
            return new NuxeoRepoItem()
            {
                EntityType = documentJsonObject.EntityType,
                Uid = documentJsonObject.Uid,
                Facets = documentJsonObject.Facets,
                Title = documentJsonObject.Title,
                ParentRef = documentJsonObject.ParentRef,
                Path = documentJsonObject.Path,
                Repository = documentJsonObject.Repository,
                State = documentJsonObject.State,
                Type = documentJsonObject.Type,
                IsTrashed = documentJsonObject.IsTrashed,
                IsCheckedOut = documentJsonObject.IsCheckedOut,
                LastModified = documentJsonObject.LastModified.ToLocalTime(),
                Properties = documentJsonObject.Properties != null
                    ? new NuxeoRepoItem.NuxeoPropertiesItem()
                    {
                        Coverage = documentJsonObject.Properties.Coverage,
                        Created = GetDateTimeFromNullableDateTime(documentJsonObject.Properties.Created),
                        Creator = documentJsonObject.Properties.Creator,
                        FileContent = MapFilecontent(documentJsonObject.Properties.Filecontent),
                        LastContributor = documentJsonObject.Properties.LastContributor,
                        Attachments = MapAttachmentsResponseJsonToNuxeoAttachment(
                            documentJsonObject.Properties.Attachments),
                        MajorVersion = documentJsonObject.Properties.MajorVersion != null
                            ? (int) documentJsonObject.Properties.MajorVersion
                            : 0,
                        MinorVersion = documentJsonObject.Properties.MinorVersion != null
                            ? (int) documentJsonObject.Properties.MinorVersion
                            : 0,
                        Nature = documentJsonObject.Properties.Nature,
                        Subjects = documentJsonObject.Properties.Subjects,
                        MailintegrationmessageId = documentJsonObject.Properties.MailintegrationmessageId,
                        Modified = documentJsonObject.Properties.Modified,
                        Title = documentJsonObject.Properties.Title,
                        Description = documentJsonObject.Properties.Description,
                        Contributors = documentJsonObject.Properties.Contributors
                    }
                    : null,

                Permission = documentJsonObject.ContextParameters != null &&
                             documentJsonObject.ContextParameters.Permissions != null
                    ? documentJsonObject.ContextParameters.Permissions
                    : new string[] { },

                IsFavorite = documentJsonObject.ContextParameters != null
                             && documentJsonObject.ContextParameters.Favorites != null &&
                             documentJsonObject.ContextParameters.Favorites.IsFavorite,
                SubTypes = documentJsonObject.ContextParameters != null &&
                           documentJsonObject.ContextParameters.SubTypes != null
                    ? MapJsonSubtypesToSubtypes(documentJsonObject.ContextParameters.SubTypes)
                    : new NuxeoRepoItem.SubType[] { }
            };
        }

        /// <summary>
        /// Builds the update operation. Title and description are formatted into the updateDocument
        /// template, and the document is addressed by formatting its uid into documentById.
        /// </summary>
        public static OperationJsonRequest MapEditDocumentToUpdateDocumentGeneratedRequest(string newTitle,
            string newDescription, NuxeoRepoItem item)

        {
            // A null or empty description becomes an empty string before formatting, so the
            // template never gets null in the description slot.
            var descriptionValue =
                string.IsNullOrEmpty(newDescription)
                    ? string.Empty
                    : newDescription.Replace(Environment.NewLine,
                        lineBreak); //Replace possible new line (carriage return + line feed) with line breaks

            return new OperationJsonRequest()
            {
                Params = new global::Mitator.OutlookClient.Core.Repository.DTO.Requests.Params()
                {
                    // The title and description are inserted into the template without escaping, so
                    // any characters in them that the template treats as special go through
                    // unchanged.
                    Properties = String.Format(updateDocument, newTitle, descriptionValue)
                },
                Input = String.Format(documentById, item.Uid)
            };
        }

        /// <summary>
        /// Map <see cref="FileContentJsonResponse"/> to <see cref="NuxeoRepoItem.NuxeoFileContent"/>.
        /// </summary>
        /// <param name="filecontent">The value to be mapped.</param>
        /// <returns>The mapped result.</returns>
        public static NuxeoRepoItem.NuxeoFileContent MapFilecontent(
            FileContentJsonResponse filecontent)
        {
            // A null file content maps to null; PrepareDownloadRestRequest later returns null for
            // such an item.
            if (filecontent != null)
            {
                return new NuxeoRepoItem.NuxeoFileContent()
                {
                    Data = filecontent.Data,
                    Length = filecontent.Length,
                    Mimetype = filecontent.Mimetype,
                    Name = filecontent.Name,
                    Digest = filecontent.Digest,
                    DigestAlgorithm = filecontent.DigestAlgorithm,
                    Encoding = filecontent.Encoding,
                    Wopi = MapWopiParameters(filecontent.Wopi)
                };
            }

            return null;
        }

        /// <summary>
        /// Copies every paging field one to one from the children response; no value is changed.
        /// </summary>
        public static PagingParameters MapJsonPagingParametersToPagingParameters(ChildrenJsonResponse jsonResponse)
        {
            return new PagingParameters()
            {
                CurrentPageIndex = jsonResponse.CurrentPageIndex,
                CurrentPageOffset = jsonResponse.CurrentPageOffset,
                CurrentPageSize = jsonResponse.CurrentPageSize,
                ErrorMessage = jsonResponse.ErrorMessage,
                HasError = jsonResponse.HasError,
                IsLastPageAvailable = jsonResponse.IsLastPageAvailable,
                IsNextPageAvailable = jsonResponse.IsNextPageAvailable,
                IsPaginable = jsonResponse.IsPaginable,
                IsSortable = jsonResponse.IsSortable,
                MaxPageSize = jsonResponse.MaxPageSize,
                NumberOfPages = jsonResponse.NumberOfPages,
                PageCount = jsonResponse.PageCount,
                PageIndex = jsonResponse.PageIndex,
                PageSize = jsonResponse.PageSize,
                ResultsCount = jsonResponse.ResultsCount,
                ResultsCountLimit = jsonResponse.ResultsCountLimit,
                TotalSize = jsonResponse.TotalSize
            };
        }

        /// <summary>
        /// Null or empty input gives an empty array. Otherwise each entry's type and facets are
        /// copied by index into a new array of the same length.
        /// </summary>
        public static NuxeoRepoItem.SubType[] MapJsonSubtypesToSubtypes(SubTypesJson[] subTypes)
        {
            if (subTypes == null || !subTypes.Any())
            {
                return new NuxeoRepoItem.SubType[] { };
            }

            var result = new NuxeoRepoItem.SubType[subTypes.Count()];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new NuxeoRepoItem.SubType()
                {
                    Type = subTypes[i].Type,
                    Facets = subTypes[i].Facets
                };
            }

            return result;
        }

        /// <summary>
        /// Addresses the item by entity type, uid and repository. It sets only the Attachments
        /// property, which holds the existing plus new entries built by
        /// MapCreateAttachmentsToAttachmentsJsonRequest.
        /// </summary>
        public static DocumentJsonRequest MapUpdateFileAttachmentsToDocumentJsonRequest(NuxeoRepoItem item,
            List<NuxeoRepoItem.CreateAttachment> attachments)
        {
            return new DocumentJsonRequest()
            {
                EntityType = item.EntityType,
                Uid = item.Uid,
                Repository = item.Repository,
                Properties = new PropertiesJsonRequest()
                {
                    Attachments = MapCreateAttachmentsToAttachmentsJsonRequest(item, attachments)
                }
            };
        }

        /// <summary>
        /// Points the item's main file content at file i of upload batch batchId. The index is sent
        /// as its decimal string, so file 0 of a batch becomes "0".
        /// </summary>
        public static DocumentJsonRequest MapUpdateFileDocumentToDocumentJsonRequest(NuxeoRepoItem item, string batchId,
            int i)
        {
            return new DocumentJsonRequest()
            {
                EntityType = item.EntityType,
                Uid = item.Uid,
                Properties = new PropertiesJsonRequest()
                {
                    Filecontent = new FileContentJsonRequest()
                    {
                        UploadBatch = batchId,
                        UploadFileId = i.ToString()
                    }
                }
            };
        }

        /// <summary>
        /// Keeps only the edit URL from the WOPI data; null in gives null out.
        /// </summary>
        public static NuxeoRepoItem.WopiParameters MapWopiParameters(WopiJsonResponse wopiJsonResponse)
        {
            if (wopiJsonResponse != null)
            {
                return new NuxeoRepoItem.WopiParameters()
                {
                    EditUrl = wopiJsonResponse.Edit
                };
            }

            return null;
        }

        /// <summary>
        /// POSTs the uids of all items to the bulk download endpoint, with the body serialized
        /// without null members.
        /// </summary>
        public static RestRequest PrepareBulkDownloadRestRequest(List<NuxeoRepoItem> items)
        {
            RestRequest request = new RestRequest(fileManagerBulkDownload, Method.POST);

            var jsonRequest = BrokerUtils.BuildJsonForDocumentGetBulkBlob(items);

            request.AddJsonBody(SerializeWithoutNullProperties(jsonRequest));

            return request;
        }

        /// <summary>
        /// Returns null when the item has no properties or file content, so callers must check
        /// before running the request. Otherwise the file's Data value is used as the request
        /// resource.
        /// </summary>
        public static RestRequest PrepareDownloadRestRequest(NuxeoRepoItem item)
        {
            if (item.Properties == null || item.Properties.FileContent == null)
            {
                return null;
            }

            return new RestRequest(item.Properties.FileContent.Data);
        }

        /// <summary>
        /// Serializes with Json.NET and skips members whose value is null, so unset optional fields
        /// are left out of the body.
        /// </summary>
        public static string SerializeWithoutNullProperties<T>(T item)
        {
            return JsonConvert.SerializeObject(item, new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }
    }
}
