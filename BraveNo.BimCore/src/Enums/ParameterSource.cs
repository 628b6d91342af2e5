/*
 * Lists where a parameter comes from: undefined, calculated, or the element's or host's instance,
 * type or family, each also in a shared form.
 */
namespace BraveNo.BimCore.Enums {
    public enum ParameterSource {
            NotDefined,
            Calculated,
            Instance,
            InstanceShared,
            Type,
            TypeShared,
            Family,
            FamilyShared,
            HostInstance,
            HostInstanceShared,
            HostType,
            HostTypeShared,
            HostFamily,
            HostFamilyShared,

    }
}
