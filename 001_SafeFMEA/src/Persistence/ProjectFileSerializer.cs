/*
 * Turns a ProjectFileModel into MessagePack bytes and back, using the contractless resolver so the
 * model needs no serialization attributes.
 */
using MessagePack;
using MessagePack.Resolvers;
using SafeFMEA.Models;

namespace SafeFMEA.Persistence;

public static class ProjectFileSerializer
{
    /// <summary>
    /// Both calls share these options, so reading uses the same resolver settings as writing.
    /// </summary>
    private static readonly MessagePackSerializerOptions Options =
        ContractlessStandardResolver.Options.WithSecurity(MessagePackSecurity.UntrustedData);

    public static byte[] Serialize(ProjectFileModel model) =>
        MessagePackSerializer.Serialize(model, Options);

    public static ProjectFileModel Deserialize(byte[] bytes) =>
        MessagePackSerializer.Deserialize<ProjectFileModel>(bytes, Options);
}
