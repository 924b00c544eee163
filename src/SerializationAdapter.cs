/// <summary>
/// Abstract two-way conversion between a model type and its serialized representation type.
/// </summary>
public abstract class SerializationAdapter<Model, Representation> {
  public abstract Model GetModel(Representation representation);

  public abstract Representation GetRepresentation(Model model);
}
