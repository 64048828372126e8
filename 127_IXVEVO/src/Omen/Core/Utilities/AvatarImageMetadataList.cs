/*
 * Keeps avatar image records in one process-wide instance and looks up an avatar's ImageId from
 * its Name, or the reverse. Both lookups read from the static Instance and not from the object
 * they are called on, so the list must be set on Instance before either is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.Omen.Core.Utilities
{
    public class AvatarImageMetadataList
    {
        public static AvatarImageMetadataList Instance { get; } = new AvatarImageMetadataList();

        public List<AvatarImageMetadata> AvatarImageMetadatas { get; set; }
        public string HostUrl { get; set; }
        public class AvatarImageMetadata
        {
            public string Name { get; set; }
            public string GameName { get; set; }
            public string ImageId { get; set; }
            public string Category { get; set; }
            public string GlobalHost { get; set; }
            public string ThumbnailHash { get; set; }
            public string ImageHash { get; set; }
            public string SizeType { get; set; }
            public long? SizeInMb { get; set; }
            public long? Width { get; set; }
            public long? Height { get; set; }
            public long? CreatedAt { get; set; }
            public long? UpdatedAt { get; set; }
        }

        /// <summary>
        /// Matches Name exactly and case-sensitively and returns the first hit's ImageId. When
        /// nothing matches it returns an empty string, and the catch does the same when the list is
        /// null, since FirstOrDefault throws on a null source.
        /// </summary>
        public string GetAvatarIdFromAvatarName(string avatarName)
        {
            AvatarImageMetadata avatarImageMetadata = null;
            try
            {
                avatarImageMetadata = Instance.AvatarImageMetadatas.FirstOrDefault((x => x.Name == avatarName));
            }
            catch (Exception)
            {
                return string.Empty;
            }
            return avatarImageMetadata == null ? string.Empty : avatarImageMetadata.ImageId;
        }
        /// <summary>
        /// Reverse lookup by ImageId that returns the first match's Name or an empty string. It has
        /// no catch, so a null AvatarImageMetadatas list throws here.
        /// </summary>
        public string GetAvatarNameFromAvatarId(string avatarId)
        {
            return Instance.AvatarImageMetadatas.Where((x => x.ImageId == avatarId)).FirstOrDefault()?.Name ?? string.Empty;
        }
    }
}
