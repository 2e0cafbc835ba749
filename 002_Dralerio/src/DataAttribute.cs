using Entitas.CodeGenerator;

// Use this attribute to generate a 'Data' pool
public class DataAttribute : PoolAttribute {

    /// <summary>
    /// Names the pool "Data". This name should match the Data pool's generated IDs.
    /// </summary>
    public DataAttribute() : base("Data") {
    }
}
