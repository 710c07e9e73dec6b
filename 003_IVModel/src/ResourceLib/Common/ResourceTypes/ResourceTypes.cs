// Callers that import ResourceLib.Common name the collection classes as ResourceTypes.X.
global using ResourceTypes = ResourceLib.Common.ResourceTypes;
