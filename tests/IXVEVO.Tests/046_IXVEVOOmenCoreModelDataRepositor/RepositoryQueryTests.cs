using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using IXVEVO.Omen.Core.Model.DataRepository.Repository;
using IXVEVO.Omen.Core.Model.DataRepository.Repository.Extensions;
using Xunit;

namespace IXVEVO.Tests.CoreModelDataRepository
{
    // The clause chain only carries the repository along, so one made without its constructor
    // (no database) is enough to read the clauses that Select, Update and Delete join.
    public class RepositoryQueryTests
    {
        public class Row : IEntry
        {
            public string ID { get; set; }
            public void SetProperty(string propertyName, int value) { }
            public void SetProperty(string propertyName, long value) { }
            public void SetProperty(string propertyName, string value) { }
            public void SetProperty(string propertyName, byte[] value) { }
            public Dictionary<string, object> GetProperties() => new Dictionary<string, object>();
        }

        private static List<string> Clauses(RepositoryWhere<Row> chain, string name = "WhereClauses")
            => (List<string>)chain.GetType().GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chain);

        [Fact]
        public void MixedAndOrChainsKeepEachGroupTogether()
        {
            var repository = (DatabaseRepository<Row>)RuntimeHelpers.GetUninitializedObject(typeof(DatabaseRepository<Row>));

            // Joined with OR at execution: (State AND Kind) OR ID, not State OR Kind OR ID.
            Assert.Equal(new[] { "(State = '1' AND Kind = 'x')", "ID = '7'" },
                Clauses(repository.Where("State", 1).AndWhere("Kind", "x").OrWhere("ID", "7")));
            // Joined with AND at execution: (State OR Kind) AND ID.
            Assert.Equal(new[] { "(State = '1' OR Kind = 'x')", "ID = '7'" },
                Clauses(repository.Where("State", 1).OrWhere("Kind", "x").AndWhere("ID", "7")));
            // Two Set calls update both columns.
            Assert.Equal(new[] { "A='1'", "B='2'" },
                Clauses(repository.Where("ID", "7").Set("A", 1).Set("B", 2), "SetClauses"));
        }
    }
}
