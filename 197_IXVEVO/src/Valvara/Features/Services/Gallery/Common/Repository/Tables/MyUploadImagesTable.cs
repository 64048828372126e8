/*
 * Declares the MyUploadImages table: string columns ID, UserId and LatestHash, primary key ID, no
 * unique constraints. Each property builds a fresh collection per read, so edits to a returned one
 * do not alter the schema.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Repository.Tables
{
    class MyUploadImagesTable : Core.Model.DataRepository.ITable
    {
        public string Name => "MyUploadImages";

        public List<string> PrimaryKeyNames => new List<string>() { "ID" };

        public Dictionary<string, Type> Columns => new Dictionary<string, Type>()
        {
            { "ID", typeof(string)},                                      // Id
            { "UserId", typeof(string)},                                  // User id
            { "LatestHash", typeof(string)},                              // Latest Hash
        };

        public List<string> UniqueContraints => new List<string>();
    }
}
