# Points the production-style URLs of the code at the local servers (read by the engine stand-in's WWW).
# The static map of a spot (Google Static Maps) is a plain sample image under assets/googlemaps/.
export UNITY_HOST_MAP="https://db.example/apps/tourapp/=http://127.0.0.1:8080/;https://assets.example/apps/tourapp/assetbundles/v2.3/=http://127.0.0.1:8080/assets/;http://maps.googleapis.com/=http://127.0.0.1:8080/assets/googlemaps/"
