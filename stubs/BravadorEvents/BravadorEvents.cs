// Stand-in for the BravadorEvents package: the scripts only name its namespace in a using.
namespace BravadorEvents { }
