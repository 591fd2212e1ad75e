// Stand-in for the AspNetCore.Identity.MongoDbCore and MongoDbGenericRepository packages, which no
// registry here serves: Identity users and roles kept in the MongoDB collections that
// [CollectionName] names, with only the members this program uses.
using System.ComponentModel;
using System.Reflection;
using AspNetCore.Identity.MongoDbCore;
using Microsoft.AspNetCore.Identity;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;
using MongoDB.Driver;
using MongoDbGenericRepository.Attributes;

namespace MongoDbGenericRepository.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CollectionNameAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }
}

namespace AspNetCore.Identity.MongoDbCore.Models
{
    public class MongoIdentityUser<TKey> : IdentityUser<TKey> where TKey : IEquatable<TKey>
    {
        public MongoIdentityUser() { if (Id is Guid) Id = (TKey)(object)Guid.NewGuid(); }
    }

    public class MongoIdentityRole<TKey> : IdentityRole<TKey> where TKey : IEquatable<TKey>
    {
        public MongoIdentityRole() { if (Id is Guid) Id = (TKey)(object)Guid.NewGuid(); }
    }
}

namespace AspNetCore.Identity.MongoDbCore
{
    public abstract class MongoStore<T, TKey>(IMongoDatabase database, string normalizedNameField)
        where T : class where TKey : IEquatable<TKey>
    {
        private readonly IMongoCollection<T> _collection = database.GetCollection<T>(
            typeof(T).GetCustomAttribute<CollectionNameAttribute>()?.Name ?? typeof(T).Name);

        protected abstract TKey IdOf(T item);

        public async Task<IdentityResult> CreateAsync(T item, CancellationToken cancellationToken)
        {
            await _collection.InsertOneAsync(item, null, cancellationToken);
            return IdentityResult.Success;
        }

        /// <summary>
        /// This stub replaces by id alone, leaves ConcurrencyStamp unchecked and unchanged, and
        /// reports success even when no document matched. The library's store requires a matching
        /// stamp, renews it, and fails with a concurrency error otherwise.
        /// </summary>
        public async Task<IdentityResult> UpdateAsync(T item, CancellationToken cancellationToken)
        {
            await _collection.ReplaceOneAsync(ById(IdOf(item)), item, cancellationToken: cancellationToken);
            return IdentityResult.Success;
        }

        /// <summary>
        /// The delete here matches by id only and succeeds even when nothing was removed. The
        /// library's store also requires the concurrency stamp and reports a concurrency failure
        /// when no document is deleted.
        /// </summary>
        public async Task<IdentityResult> DeleteAsync(T item, CancellationToken cancellationToken)
        {
            await _collection.DeleteOneAsync(ById(IdOf(item)), cancellationToken);
            return IdentityResult.Success;
        }

        public async Task<T?> FindByIdAsync(string id, CancellationToken cancellationToken) =>
            await _collection.Find(ById((TKey)TypeDescriptor.GetConverter(typeof(TKey)).ConvertFromInvariantString(id)!))
                .FirstOrDefaultAsync(cancellationToken);

        public async Task<T?> FindByNameAsync(string normalizedName, CancellationToken cancellationToken) =>
            await _collection.Find(Builders<T>.Filter.Eq(normalizedNameField, normalizedName))
                .FirstOrDefaultAsync(cancellationToken);

        public void Dispose() { }

        private static FilterDefinition<T> ById(TKey id) => Builders<T>.Filter.Eq("_id", id);
    }

    public class MongoUserStore<TUser, TKey>(IMongoDatabase database)
        : MongoStore<TUser, TKey>(database, nameof(IdentityUser.NormalizedUserName)), IUserStore<TUser>
        where TUser : IdentityUser<TKey> where TKey : IEquatable<TKey>
    {
        protected override TKey IdOf(TUser user) => user.Id;
        public Task<string> GetUserIdAsync(TUser user, CancellationToken cancellationToken) => Task.FromResult(user.Id.ToString()!);
        public Task<string?> GetUserNameAsync(TUser user, CancellationToken cancellationToken) => Task.FromResult(user.UserName);
        public Task SetUserNameAsync(TUser user, string? userName, CancellationToken cancellationToken) => Task.FromResult(user.UserName = userName);
        public Task<string?> GetNormalizedUserNameAsync(TUser user, CancellationToken cancellationToken) => Task.FromResult(user.NormalizedUserName);
        public Task SetNormalizedUserNameAsync(TUser user, string? normalizedName, CancellationToken cancellationToken) => Task.FromResult(user.NormalizedUserName = normalizedName);
    }

    public class MongoRoleStore<TRole, TKey>(IMongoDatabase database)
        : MongoStore<TRole, TKey>(database, nameof(IdentityRole.NormalizedName)), IRoleStore<TRole>
        where TRole : IdentityRole<TKey> where TKey : IEquatable<TKey>
    {
        protected override TKey IdOf(TRole role) => role.Id;
        public Task<string> GetRoleIdAsync(TRole role, CancellationToken cancellationToken) => Task.FromResult(role.Id.ToString()!);
        public Task<string?> GetRoleNameAsync(TRole role, CancellationToken cancellationToken) => Task.FromResult(role.Name);
        public Task SetRoleNameAsync(TRole role, string? roleName, CancellationToken cancellationToken) => Task.FromResult(role.Name = roleName);
        public Task<string?> GetNormalizedRoleNameAsync(TRole role, CancellationToken cancellationToken) => Task.FromResult(role.NormalizedName);
        public Task SetNormalizedRoleNameAsync(TRole role, string? normalizedName, CancellationToken cancellationToken) => Task.FromResult(role.NormalizedName = normalizedName);
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class MongoIdentityBuilderExtensions
    {
        /// <summary>
        /// Registers a user store and a role store over the database that the connection string and name give.
        /// </summary>
        public static IdentityBuilder AddMongoDbStores<TUser, TRole, TKey>(this IdentityBuilder builder,
            string connectionString, string databaseName)
            where TUser : IdentityUser<TKey> where TRole : IdentityRole<TKey> where TKey : IEquatable<TKey>
        {
            // The driver writes no Guid until a representation is chosen.
            BsonSerializer.TryRegisterSerializer(new GuidSerializer(GuidRepresentation.Standard));
            var database = new MongoClient(connectionString).GetDatabase(databaseName);
            builder.Services.AddSingleton<IUserStore<TUser>>(new MongoUserStore<TUser, TKey>(database));
            builder.Services.AddSingleton<IRoleStore<TRole>>(new MongoRoleStore<TRole, TKey>(database));
            return builder;
        }
    }
}
